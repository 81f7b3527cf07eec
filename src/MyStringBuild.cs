/*
 * Concatenates each argument's ToString() in order, so StringBuild("Item", 3) returns "Item3".
 */
using UnityEngine;

public class MyStringBuild  {
    public static string StringBuild(params object[] param)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();	
        for (int i = 0; i < param.Length; i++)
        {
            sb.Append(param[i].ToString());
        }
	    return sb.ToString();
    }
}
