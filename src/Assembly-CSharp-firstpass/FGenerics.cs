// MyEffect と TitleManager が using で名前だけ使う
namespace FGenerics
{
}
