// Stand-in for the social plugin's Social type: the game only holds a field of it.
public class Social
{
}
