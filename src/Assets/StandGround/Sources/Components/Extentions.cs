/*
 * Extension helpers let game code call short methods directly on Unity objects, sprite components,
 * strings, lists, enums and numbers. Most of them switch the enabled flag of the first Renderer,
 * Collider or Collider2D on the receiver's own GameObject, or rewrite a color while keeping or
 * replacing its alpha; children are never touched. Others set sprite scale or active state, launch
 * or pin a Rigidbody, turn a transform toward a 2D point, test bit flags, and format second counts
 * as clock strings. The class holds no fields, so the methods share no state and can be called in
 * any order.
 */
#define DEBUG_OFF
using UnityEngine;



/// <summary>
/// C# allows extension methods only in a static, non-generic, top-level class; because this one
/// sits in the global namespace, its methods are visible everywhere without a using directive.
/// </summary>
public static class MyExtention
{
    //文字列が複数含まれているかのチェック,
    public static bool MultipleContains(this string _this, params string[] str)
    {
        // Returns true as soon as any one of the given substrings occurs, so a single match is
        // enough; with no arguments the loop never runs and the result is false.
        for (int i = 0; i < str.Length; i++)
        {
            if (_this.Contains(str[i]))
            {
                return true;
            }
        }
        return false;
    }

    //z軸以外の好みの値にセットする
    public static void SetX(ref this Vector3 _this, float x)
    {
        // The receiver is passed by ref, so the caller's own Vector3 variable is replaced; a
        // property such as transform.position cannot be passed by ref, so copy it into a local,
        // call this, and assign it back.
        _this = new Vector3(x, _this.y, _this.z);
    }

    public static void SetY(ref this Vector3 _this, float y)
    {
        _this = new Vector3(_this.x, y, _this.z);
    }

    //現在のスクリーン座標を求める
    public static Vector3 ScreenPos(this Transform _this, Camera camera)
    {
        // The result's x and y are screen pixels for this camera and z is the distance from the
        // camera in world units.
        return camera.WorldToScreenPoint(_this.position);
    }

    //ランダムに並びを入れ変える
    public static void RandomSort<T>(this System.Collections.Generic.List<T> _this, int count)
    {
        // Performs count random swaps: each pass picks two indices in 0..Count-1, since the int
        // Random.Range excludes its upper bound, and swaps them. The two indices may coincide,
        // making that pass a no-op, so how well the list gets mixed depends on count; with count 0
        // or less the list is unchanged.
        for (int i = 0; i < count; i++)
        {
            //入れ替えるインデックスをランダムに取得
            int index_A = UnityEngine.Random.Range(0, _this.Count);
            int index_B = UnityEngine.Random.Range(0, _this.Count);

            T itemA = _this[index_A];
            _this[index_A] = _this[index_B];
            _this[index_B] = itemA;
        }
    }

    //デバッグ用の線を引く処理
    public static void MyLineDrow(this GameObject _this, Vector3 start, Vector3 end)
    {
        // Reuses an existing LineRenderer and adds one only when none is found, so repeated calls
        // move the same line instead of stacking components.
        var lineRender = _this.GetComponent<LineRenderer>();

        if (lineRender == null)
        {
            lineRender = _this.AddComponent<LineRenderer>();
        }

        // Both ends are shifted by Vector3.back, one unit toward negative z, so the line sits a
        // unit nearer a camera that looks along positive z.
        lineRender.SetPosition(0, start + Vector3.back);
        lineRender.SetPosition(1, end + Vector3.back);
    }
    //描画、当たり判定をONにする
    public static void Enable(this GameObject _this)
    {
        // Each check looks up only the first component of that type on this GameObject and skips
        // missing ones, so an object with just a Renderer or just a collider is handled without
        // error.
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = true;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //描画、当たり判定をOFFにする
    public static void Disable(this GameObject _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = false;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }

    //描画、当たり判定をONにする
    public static void Enable(this Transform _this)
    {
        // The Transform overload does the same lookups on the transform's GameObject, so it
        // behaves exactly like the GameObject version.
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = true;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //描画、当たり判定をOFFにする
    public static void Disable(this Transform _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = false;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }

    //ゲームオブジェクトが存在しているかで処理をおこなう
    public static void CheckActive(this GameObject _this, bool active)
    {
        // UnityEngine.Object overloads ==, so this test also skips objects that have been
        // destroyed, not only null references.
        if (_this != null)
            _this.SetActive(active);
    }
    //自身にReneder変更処理がついているかチェック、ついていれば存在判定をだす
    public static bool isRenderer(this GameObject _this)
    {
        // True only when a Renderer exists and is enabled; whether the GameObject itself is active
        // is not checked.
        if (_this.GetComponent<Renderer>() != null && _this.GetComponent<Renderer>().enabled)
            return true;
        return false;
    }
    //自身にReneder変更処理がついているかチェック、ついていれば存在判定をだす tk2dSprite
    public static bool isRenderer(this tk2dSprite _this)
    {
        if (_this.GetComponent<Renderer>() != null && _this.GetComponent<Renderer>().enabled)
            return true;
        return false;
    }

    //自身にActive変更処理がついているかチェック、ついていれば存在判定をだす tk2dSprite
    public static bool ActiveSelf(this tk2dSprite _this)
    {
        // activeSelf reports the object's own flag, so this can be true while an inactive parent
        // still keeps the object out of the scene.
        if (_this.gameObject.activeSelf)
            return true;
        return false;
    }
    //自身にActive変更処理がついているかチェック、ついていれば存在判定をだす UISprite
    public static bool ActiveSelf(this UISprite _this)
    {
        if (_this.gameObject.activeSelf)
            return true;
        return false;
    }
    //コライダー2D用
    public static void Enable(this Collider2D _this)
    {
        // Extension methods can be called on a null reference, so the result of
        // GetComponent<Collider2D>() can be passed straight in even when the object has none.
        if (_this != null)
            _this.enabled = true;
    }
    //コライダー2D用
    public static void Disable(this Collider2D _this)
    {
        if (_this != null)
            _this.enabled = false;
    }

    //3Vectorに.Vec2()で2Vectorに変換
    public static Vector2 Vec2(this Vector3 _this)
    {
        // Drops z, e.g. (3, 4, 5) becomes (3, 4).
        return new Vector2(_this.x, _this.y);
    }
    //Transformに.SetActiveでActive変更
    public static void SetActive(this Transform _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }
    //SpriteRendererに.SetActiveでActive変更
    public static void SetActive(this SpriteRenderer _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }
    //指定した値でMaterial色指定
    public static void SetColor(this Material _this, Color arg_color)
    {
        _this.color = arg_color;
    }
    //指定した値でMaterial色指定
    public static void SetColor(this Material _this, float arg_alpha)
    {
        // Reads the current color and writes it back with only alpha replaced, e.g. (1, 0.5, 0, 1)
        // with 0.25 gives (1, 0.5, 0, 0.25).
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
    //指定した値でColor色指定
    public static void SetColor(ref this Color _this, Color arg_color)
    {
        // With a ref receiver the caller's Color variable itself is overwritten, which a plain
        // this parameter on a struct could not do.
        _this = arg_color;
    }
    //指定した値でColor色指定
    public static void SetColor(ref this Color _this, float arg_alpha)
    {
        _this = new Color(_this.r, _this.g, _this.b, arg_alpha);
    }
    //指定した値でMaterial色指定 tk2dSprite用
    public static void SetColor(this tk2dSprite _this, Color arg_color)
    {
        _this.color = arg_color;
    }
    //指定した値でMaterial色指定 tk2dSprite用
    public static void SetColor(this tk2dSprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
    //指定した値でMaterial色指定 tk2dSprite用
    public static void SetColor(this tk2dSprite _this, Color arg_color, float arg_alpha)
    {
        // Takes rgb from arg_color but ignores its alpha in favor of arg_alpha, e.g. Color.red
        // with 0.5 gives (1, 0, 0, 0.5).
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }
    //指定した値でMaterial色指定 tk2dBaseSprite用
    public static void SetColor(this tk2dBaseSprite _this, Color arg_color)
    {
        _this.color = arg_color;
    }
    //指定した値でMaterial色指定 tk2dBaseSprite用
    public static void SetColor(this tk2dBaseSprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
    //指定した値でMaterial色指定 tk2dBaseSprite用
    public static void SetColor(this tk2dBaseSprite _this, Color arg_color, float arg_alpha)
    {
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }

    //tk2dスプライトだけスケール変更をシンプルに呼び出せるようにできる
    public static void SetScale(this tk2dSprite _this, float arg_scale, bool arg_transform = false)
    {
        // With arg_transform true the GameObject's localScale changes, which also scales its
        // children; otherwise the sprite's scale property is set instead. Either way z is fixed at
        // 1, so 2 gives (2, 2, 1).
        if (arg_transform)
        {
            _this.transform.localScale = new Vector3(arg_scale, arg_scale, 1);
        }
        else
        {
            _this.scale = new Vector3(arg_scale, arg_scale, 1);
        }

    }
    //tk2dスプライトだけスケール変更をシンプルに呼び出せるようにできる
    public static void SetScale(this tk2dSprite _this, Vector3 arg_scale, bool arg_transform = false)
    {
        // The Vector3 overload passes all three components through unchanged, so z is whatever the
        // caller gives.
        if (arg_transform)
        {
            _this.transform.localScale = arg_scale;
        }
        else
        {
            _this.scale = arg_scale;
        }
    }
    //tk2dSpriteAnimatiorだけスケール変更をシンプルに呼び出せるようにできる
    public static void SetScale(this tk2dSpriteAnimator _this, float arg_scale, bool arg_transform = false)
    {
        if (arg_transform)
        {
            _this.transform.localScale = new Vector3(arg_scale, arg_scale, 1);
        }
        else
        {
            // Sets the scale on the object returned by the animator's Sprite property rather than
            // on the animator's own transform.
            _this.Sprite.scale = new Vector3(arg_scale, arg_scale, 1);
        }
    }
    //tk2dSpriteAnimatiorだけスケール変更をシンプルに呼び出せるようにできる
    public static void SetScale(this tk2dSpriteAnimator _this, Vector3 arg_scale, bool arg_transform = false)
    {
        if (arg_transform)
        {
            _this.transform.localScale = arg_scale;
        }
        else
        {
            _this.Sprite.scale = arg_scale;
        }
    }
    //tk2dスプライトのアクティブの変更
    public static void SetActive(this tk2dSprite _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }
    //tk2dSpriteAnimatiorのアクティブの変更
    public static void SetActive(this tk2dSpriteAnimator _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }
    //Spriteに.Enableで描画、判定を可能に tk2dSprite用
    public static void Enable(this tk2dSprite _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = true;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //Spriteに.Disableで描画、判定をおこなわせないようにする tk2dSprite用
    public static void Disable(this tk2dSprite _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = false;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //Spriteに.Enableで描画、判定を可能に tk2dSprite用
    public static void Enable(this tk2dClippedSprite _this)
    {
        // Unlike the other Enable overloads the Renderer is not switched; the sprite is tinted
        // white and only the colliders change.
        _this.color = Color.white;

        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //Spriteに.Disableで描画、判定をおこなわせないようにする tk2dSprite用
    public static void Disable(this tk2dClippedSprite _this)
    {
        // Tints gray instead of hiding, so the sprite stays visible while its colliders are off.
        _this.color = Color.gray;

        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの描画のみONにする
    public static void Show(this Transform _this)
    {
        // Touches only the Renderer; colliders keep their state, so a hidden object can still
        // collide.
        if (_this.gameObject.GetComponent<Renderer>() != null)
            _this.gameObject.GetComponent<Renderer>().enabled = true;
    }
    //オブジェクトの描画のみOFFにする
    public static void Hide(this Transform _this)
    {
        if (_this.gameObject.GetComponent<Renderer>() != null)
            _this.gameObject.GetComponent<Renderer>().enabled = false;
    }
    //オブジェクトの描画のみONにする
    public static void Show(this GameObject _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = true;
    }
    //オブジェクトの描画のみOFFにする
    public static void Hide(this GameObject _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = false;
    }
    //オブジェクトの描画のみONにする tk2dSprite用
    public static void Show(this tk2dSprite _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = true;
    }
    //オブジェクトの描画のみOFFにする tk2dSprite用
    public static void Hide(this tk2dSprite _this)
    {
        if (_this.GetComponent<Renderer>() != null)
            _this.GetComponent<Renderer>().enabled = false;
    }

    //オブジェクトの描画のみONにする
    public static void Show(this UISprite _this)
    {
        // Switches the UISprite component's own enabled flag rather than a Renderer.
        _this.enabled = true;
    }
    //オブジェクトの描画のみOFFにする
    public static void Hide(this UISprite _this)
    {
        _this.enabled = false;
    }
    //透明化する
    public static void InVisible(this tk2dSprite _this)
    {
        // Sets alpha to 0 but leaves the renderer and colliders on, so the object is invisible yet
        // still collides; an alpha SetColor overload brings it back.
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0);
    }
    //透明化する
    public static void InVisible(this UISprite _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0);
    }
    //透明化する
    public static void InVisible(this UI2DSprite _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0);
    }

    //オブジェクトの判定をonにする
    public static void VailCollider(this Transform _this)
    {
        // Turns on colliders only, leaving rendering untouched; InVailCollider is the counterpart.
        if (_this.gameObject.GetComponent<Collider>() != null)
            _this.gameObject.GetComponent<Collider>().enabled = true;
        if (_this.gameObject.GetComponent<Collider2D>() != null)
            _this.gameObject.GetComponent<Collider2D>().enabled = true;
    }
    //オブジェクトの判定をonにする
    public static void VailCollider(this GameObject _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //オブジェクトの判定をonにする tk2dSprite用
    public static void VailCollider(this tk2dSprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //オブジェクトの判定をonにする UISprite用
    public static void VailCollider(this UISprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //オブジェクトの判定をonにする UI2DSprite用
    public static void VailCollider(this UI2DSprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //オブジェクトの判定をonにする UIInput用
    public static void VailCollider(this UIInput _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }

    //オブジェクトの判定をoffにする
    public static void InVailCollider(this Transform _this)
    {
        if (_this.gameObject.GetComponent<Collider>() != null)
            _this.gameObject.GetComponent<Collider>().enabled = false;
        if (_this.gameObject.GetComponent<Collider2D>() != null)
            _this.gameObject.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの判定をoffにする
    public static void InVailCollider(this GameObject _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの判定をoffにする tk2dSprite用
    public static void InVailCollider(this tk2dSprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの判定をoffにする UISprite用
    public static void InVailCollider(this UISprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの判定をoffにする UI2DSprite用
    public static void InVailCollider(this UI2DSprite _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //オブジェクトの判定をoffにする UIInput用
    public static void InVailCollider(this UIInput _this)
    {
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //無効化のスプライト時の処理をおこなう UISprite用
    public static void Invaild(this UISprite _this)
    {
        // Color.gray replaces the whole color, alpha included (it becomes 1), so any earlier fade
        // is lost; the colliders are switched off as well.
        _this.color = Color.gray;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //無効化のスプライト時の処理をおこなう UI2DSprite用
    public static void Invaild(this UI2DSprite _this)
    {
        _this.color = Color.gray;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //有効化のスプライト時の処理をおこなう UISprite用
    public static void Vaild(this UISprite _this)
    {
        // Color.white restores full tint with alpha 1 and the colliders come back on, undoing
        // Invaild.
        _this.color = Color.white;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //有効化のスプライト時の処理をおこなう UI2DSprite用
    public static void Vaild(this UI2DSprite _this)
    {
        _this.color = Color.white;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }

    //無効化のスプライト時の処理をおこなう tk2dSprite用
    public static void Invaild(this tk2dSprite _this)
    {
        _this.color = Color.gray;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = false;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = false;
    }
    //有効化のスプライト時の処理をおこなう tk2dSprite用
    public static void Vaild(this tk2dSprite _this)
    {
        _this.color = Color.white;
        if (_this.GetComponent<Collider>() != null)
            _this.GetComponent<Collider>().enabled = true;
        if (_this.GetComponent<Collider2D>() != null)
            _this.GetComponent<Collider2D>().enabled = true;
    }
    //tk2dテキストをシンプルに使うように
    public static void SetTextFloat(this tk2dTextMesh _this, float value, string format = "")
    {
        // An empty format uses the default ToString; otherwise the format string is applied, e.g.
        // 3.14159 with "F2" gives "3.14". Both follow the current culture, so the decimal
        // separator can differ.
        _this.text = format == string.Empty ? value.ToString() : value.ToString(format);
    }
    //tk2dテキストをシンプルに使うように
    public static void SetTextInt(this tk2dTextMesh _this, int value, string format = "")
    {
        // Same for int, e.g. 7 with "D3" gives "007".
        _this.text = format == string.Empty ? value.ToString() : value.ToString(format);
    }

    //スプライトレンダラーの透明度を操作する
    public static void SetColor(this SpriteRenderer _this, float arg_alpha)
    {
        // color is a property returning a copy, so the copy is edited and assigned back; changing
        // set_color.a alone would not affect the renderer.
        Color set_color = _this.color;
        set_color.a = arg_alpha;
        _this.color = set_color;
    }

    //アニメーションがPlayされていない場合はPlayさせる
    public static void CheckPlay(this UnityEngine.Animation _this)
    {
        // Play() with no clip name starts the default animation; the check calls it only when
        // nothing is playing, and a null receiver is ignored.
        if (_this != null && !_this.isPlaying)
            _this.Play();
    }

    //フラグのチェック、同じであればそのフラグのマスクになるので返却はtrue逆はfalse

    public static bool HasFlag(this System.Enum _this, System.Enum arg_flag)
    {
        // Both values are widened to long and ANDed, so this is true when any bit is shared, not
        // only when every bit of arg_flag is set: 0b011 against 0b110 gives 0b010, so true. A zero
        // flag always gives false.
        return (System.Convert.ToInt64(_this) & System.Convert.ToInt64(arg_flag)) != 0;
    }

    #region NendUnity
    /// <summary>
    /// ORs every gravity value in the array into one int mask, so values 1 and 4 would give 5; an
    /// empty array gives 0.
    /// </summary>
    public static int GetBitGravity(this NendUnityPlugin.Common.Gravity[] _this)
    {
        int value = 0;

        for (int i = 0; i < _this.Length; i++)
        {
            value |= (int)_this[i];
        }
        return value;
    }

    //引数にフラグを指定して指定したフラグが含まれるかのチェックを行う　他のimplementと違うのはフラグ指定している型がintだから
    public static bool HasFlag(this int _this, int flag)
    {
        // Same any-bit test for plain ints: 5 & 4 is 4, so true; 5 & 2 is 0, so false; a flag of 0
        // is always false.
        return (_this & flag) != 0;
    }

    #endregion

    /// <summary>
    /// 指定した方向へZに指定した角度分回転しながら移動するのペンペンイメージ
    /// </summary>
    /// <param name="arg_dir">移動方向</param>
    /// <param name="arg_velocity">移動の強さ</param>
    /// <param name="arg_z_rote">ZのRot</param>
    /// <param name="arg_flag">Rigidbodyで切りたかったフラグあったほうが画面内に入りやすや</param>
    public static void ZRoteBlowOff(this GameObject _this, Vector3 arg_dir, float arg_velocity, float arg_z_rote, RigidbodyConstraints arg_flag = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ)
    {
        // Without a Rigidbody the method returns and the object is not launched.
        if (_this.GetComponent<Rigidbody>() == null)
            return;
		
        // Gravity on and kinematic off hand the object over to physics; angularDrag 0 below keeps
        // its spin from slowing.
        _this.GetComponent<Rigidbody>().useGravity = true;
        _this.GetComponent<Rigidbody>().isKinematic = false;
        _this.GetComponent<Rigidbody>().angularDrag = 0;
        // ANDing 126 with the complement of arg_flag clears every bit named in arg_flag, so those
        // axes end up not frozen; with the default flags, X and Y position and Z rotation are left
        // free.
        _this.GetComponent<Rigidbody>().constraints = (RigidbodyConstraints)(126 & ~(int)arg_flag);

        // Normalizing makes arg_velocity the speed whatever arg_dir's length, e.g. (3, 4, 0) with
        // 10 gives (6, 8, 0); a zero direction gives zero velocity.
        Vector3 dir = arg_dir.normalized;
		
        _this.GetComponent<Rigidbody>().velocity = dir * arg_velocity;
        // Angular velocity is in radians per second around world z, so an arg_z_rote of about 6.28
        // is one turn per second.
        _this.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, arg_z_rote);
    }

    /// <summary>
    /// FreezePositionY is always ORed into flags, so turning gravity on always releases vertical
    /// position and turning it off always pins it; constraint bits not in flags are kept.
    /// </summary>
    public static void SetGravity(this Rigidbody _this, bool active, RigidbodyConstraints flags = RigidbodyConstraints.FreezePositionY)
    {
        _this.useGravity = active;

        flags |= RigidbodyConstraints.FreezePositionY;

        if (active)
        {
            _this.constraints &= ~flags;
        }
        else
        {
            _this.constraints |= flags;
        }
    }

    /// <summary>
    /// Takes the target's current world position and hands it to the Vector3 overload, which does
    /// the work.
    /// </summary>
    public static void LookAt2D(this Transform self, Transform target, Vector2 forward)
    {
        LookAt2D(self, target.position, forward);
    }

    /// <summary>
    /// forward names which local axis should point at the target; only up gets special treatment,
    /// and any other value behaves like right.
    /// </summary>
    public static void LookAt2D(this Transform self, Vector3 target, Vector2 forward)
    {
        float diff = GetForwardDiffPoint(forward);

        var vec = (target - self.position);

        // Atan2(y, x) gives the direction's angle from world +x, counterclockwise, ignoring z; a
        // target straight above gives 90.
        var rad = Mathf.Atan2(vec.y, vec.x);
        var angle = rad * Mathf.Rad2Deg;
        // Subtracting diff aligns the chosen axis: with forward up and a target above, 90 − 90 =
        // 0, so no turn; with forward right the same target gives 90. The whole rotation is
        // replaced, so any x or y tilt is lost.
        self.rotation = Quaternion.AngleAxis(angle - diff, Vector3.forward);
    }

    /// <summary>
    /// Vector2.Equals compares exactly, so a forward like (0, 0.9999) is not treated as up; every
    /// input other than up yields 0.
    /// </summary>
    private static float GetForwardDiffPoint(Vector2 forward)
    {
        if (forward.Equals(Vector2.up))
        {
            return 90.0f;
        }
        if (forward.Equals(Vector2.right))
        {
            return 0;
        }
        return 0;
    }

    //Decimal用時間計算
    public static string CountToTime(this decimal _this)
    {
        // Hours are not wrapped at 24 and "00" only pads to two digits: 3725 gives 1, 2 and 5,
        // printed "01:02:05", while 360000 gives "100:00:00".
        var hours = decimal.Floor((_this / 3600));
        var minutes = decimal.Floor((_this - (hours * 3600)) / 60);
        // Seconds come from the remainder with fractions dropped, so 59.9 gives 59.
        var seconds = decimal.Floor(_this % 60);

        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    //double用時間計算
    public static string CountToTime(this double _this)
    {

        // Same split for double; Math.Floor keeps the parts as whole-valued doubles, which "00"
        // prints without decimals, e.g. 90.5 gives "00:01:30".
        var hours = System.Math.Floor((_this / 3600));
        var minutes = System.Math.Floor((_this - (hours * 3600)) / 60);
        var seconds = System.Math.Floor(_this % 60);

        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    //minutes用時間計算
    public static string CountToMinutesTime(this double _this)
    {
        // Minutes are not capped at 59, so 3725 gives 62 and 5, printed "62:05".
        var minutes = System.Math.Floor((_this / 60));
        var seconds = System.Math.Floor((_this % 60));

        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
