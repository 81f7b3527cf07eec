/*
 * Stores up to 32 on/off flags as bits of one uint, with each flag addressed by an enum value
 * converted to int. flag_max serves twice: its enum type drives the loops over all members, and
 * its integer value sizes the array from GetFlags. Values outside 0 to 31 are rejected by
 * ErrorCheck with a warning instead of being set.
 */
using System;

/// <summary>
/// フラグ管理クラス
/// </summary>
public class Flag<T> where T : IConvertible
{
	private uint flag;
	private uint BASE_FLAG = 1;
	private T flag_max;


	// Constructor
	public Flag( T arg_flag_max ){
		flag_max = arg_flag_max;
	}

	// Private Method
	// IConvertibleが返すint型が32を超えないかを確認するメソッド
	private bool ErrorCheck( T num ){

		int MAX_FLAG	= 32;

		if( num.ToInt32( null ) >= MAX_FLAG ){
			return true;
		}
		
		if( num.ToInt32( null ) < 0 ){
			return true;
		}

		return false;
	}

	// Public Method
	// FlagをONにする
	public void OnFlag( T num ){

		if( !ErrorCheck( num ) ){
			// For a value converting to 3, BASE_FLAG << 3 is 8, so OR-ing sets bit 3 and leaves
			// the other flags as they were.
			flag |= BASE_FLAG << ( num.ToInt32( null ) & 0x1f );
		}
		else
		{
			UnityEngine.Debug.LogWarning( "Not able to turn ON the " + num );
		}
	}

	// FlagをOFFにする
	public void OffFlag( T num ){
		
		if( !ErrorCheck( num ) ){
			// AND with the inverted mask, ~8 for value 3, clears only that bit.
			flag &= ~( BASE_FLAG << ( num.ToInt32( null ) & 0x1f ) );
		}
		else
		{
			UnityEngine.Debug.LogWarning( "Not able to turn OFF the " + num );
		}
	}

	public void SetFlag( T num, bool arg_flag ){

		if( arg_flag ){
			if( !ErrorCheck( num ) ){
				flag |= BASE_FLAG << ( num.ToInt32( null ) & 0x1f );
			}
		}else{
			if( !ErrorCheck( num ) ){
				flag &= ~( BASE_FLAG << ( num.ToInt32( null ) & 0x1f ) );
			}
		}
	}

	
	/// <summary>
	/// Applies to every value that Enum.GetValues returns except the last one; those values come
	/// sorted by magnitude, not in declaration order.
	/// </summary>
	public void SetFlag( bool arg_flag ){

		string[] EnumNames	= Enum.GetNames( flag_max.GetType() );
		Array EnumArrays	= Enum.GetValues( flag_max.GetType() );

		for( int i = 0; i < EnumNames.Length - 1; i++ )
		{

			SetFlag( (T)EnumArrays.GetValue( i ), arg_flag );

		}
		
	}

	// FlagがONならtrue、OFFならfalseを返す
	public bool GetFlag( T num ){

		if( ( flag & ( BASE_FLAG << ( num.ToInt32( null ) ) ) ) != 0 &&
			!ErrorCheck( num ) ){
			return true;
		}

		return false;
	}
	
	// enumで定義したすべてのフラグの真理値を取得する
	public bool[] GetFlags(){

		// For enum {A, B, C, Max} with flag_max = Max, the array has 3 entries, filled from A, B
		// and C.
		bool[] ret	= new bool[ flag_max.ToInt32( null ) ];
		Array EnumArrays	= Enum.GetValues( flag_max.GetType() );
		
		for( int i = 0; i < ret.Length; i++ )
		{

			ret[ i ] =GetFlag( (T)EnumArrays.GetValue( i ) );

		}

		return ret;
	}

	// numだけのフラグを表示する
	public void ShowFlag( T num ){
		UnityEngine.Debug.Log( num.GetType().Name + "." + num + ": " + GetFlag( num ) );
	}
	
	public void ShowAllFlag(){
		
		string[] EnumNames	= Enum.GetNames( flag_max.GetType() );
		Array EnumArrays	= Enum.GetValues( flag_max.GetType() );


		// Covers the same members as SetFlag(bool), all but the last one by value.
		for( int i = 0; i < EnumNames.Length - 1; i++ )
		{

			UnityEngine.Debug.Log( flag_max.GetType().Name + "." + EnumNames[ i ] + ": " + GetFlag( (T)EnumArrays.GetValue( i ) ) );
			
		}
	}

}
