/*
 * Carries a min and a max for a field, as ints or as floats depending on which constructor the
 * arguments select.
 */
using UnityEngine;

public class MyRangeAttribute : PropertyAttribute
{

    private float min_f;
    private float max_f;
    private int min_i;
    private int max_i;

    /// <summary>
    /// The arguments (1, 10) pick this overload, so MinI and MaxI are 1 and 10 while MinF and MaxF
    /// stay 0; (1, 2.5f) picks the float overload.
    /// </summary>
    public MyRangeAttribute(int arg_min, int arg_max)
    {
        this.min_i = arg_min;
        this.max_i = arg_max;
    }

    public MyRangeAttribute(float arg_min, float arg_max)
    {
        this.min_f = arg_min;
        this.max_f = arg_max;
    }

    public float MinF
    {
        get
        {
            return this.min_f;
        }
    }

    public float MaxF
    {
        get
        {
            return this.max_f;
        }
    }

    public int MinI
    {

        get
        {
            return this.min_i;
        }
    }

    public int MaxI
    {
        get
        {
            return this.max_i;
        }
    }

}
