/*
 * NGUI helpers: SetActive on a UISprite or UILabel switches its whole GameObject, and SetColor
 * changes only a sprite's alpha, keeping its red, green and blue.
 */
using UnityEngine;

public static class NGUIExtention
{
    //UISpriteに.SetActiveでActive変更
    public static void SetActive(this UISprite _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }
    //UILabelに.SetActiveでActive変更
    public static void SetActive(this UILabel _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }
    //指定した値でUISprite色指定
    public static void SetColor(this UISprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
}
