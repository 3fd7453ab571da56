/*
 * Polls one player's bound keys and axes on each Detect call and packs them into a RawInputData
 * snapshot keyed by InputKey. Axis edge states come from comparing each value with the one stored
 * by the previous Detect, so Detect should run once per frame to keep that history meaningful.
 * RawInputData answers all-of queries over a snapshot. Sfx is a singleton that plays one-shot
 * clips through a shared AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInputKeys : MonoBehaviour {

	public FcInputKeys keys;
	/// <summary>
	/// These hold the axis values from the previous Detect call; DetectAxisData updates them
	/// through ref.
	/// </summary>
	float lastAxisX;
	float lastAxisY;
	/// <summary>
	/// Inspector context-menu actions fill `keys` for this joystick index; a negative value makes
	/// both actions do nothing.
	/// </summary>
	[ContextMenuItem ( "FillJoystickKeys" , "FillJoystickKeys" )]
	[ContextMenuItem ( "FillKeyboardKeys" , "FillKeyboardKeys" )]
	public int joystick = -1;

	bool OnPress ( KeyCode key )
	{
		return Input.GetKeyDown ( key );
	}
	bool OnHold ( KeyCode key )
	{
		return Input.GetKey ( key );
	}
	bool OnRelease ( KeyCode key )
	{
		return Input.GetKeyUp ( key );
	}
	float OnAxis ( InputAxisType axis )
	{
		return OnAxis ( axis.ToString () );
	}
	float OnAxis ( string axis )
	{
		if ( string.IsNullOrEmpty ( axis ) )
			return 0;
		return Input.GetAxis ( axis );
	}

	void FillJoystickKeys ()
	{
		if ( joystick >= 0 )
			keys.FillKeyWithJoystick ( joystick );
	}
	void FillKeyboardKeys ()
	{
		if ( joystick >= 0 )
			keys.FillKeyWithKeyboard ( joystick );
	}

	public RawInputData Detect ()
	{
		RawInputData data = new RawInputData ();
		//axis
		var lastX = lastAxisX;
		data.xAxis = DetectAxisData ( keys.axisX , ref lastAxisX );
		if ( data.xAxis != null )
		{
			var key = GetAxisKey ( data.xAxis , lastX , InputKey.Right , InputKey.Left );
			data.inputKeys.Add ( key.type , key );
		}
		var lastY = lastAxisY;
		data.yAxis = DetectAxisData ( keys.axisY , ref lastAxisY );
		if ( data.yAxis != null )
		{
			var key = GetAxisKey ( data.yAxis , lastY , InputKey.Up , InputKey.Down );
			data.inputKeys.Add ( key.type , key );
		}
		//keys
		for ( int i = 1 ; i < 11 ; i++ )
		{
			var key = DetectKeyData ( (InputKey)i );
			if ( key != null )
				if ( !data.inputKeys.ContainsKey ( key.type ) )
					data.inputKeys.Add ( key.type , key );
				else
					Debug.LogError ( data.inputKeys [ key.type ] );
		}
		return data;
	}
	InputKeyData DetectKeyData ( InputKey key )
	{
		InputKeyData data = new InputKeyData ();
		data.type = key;
		//detect
		var code = keys.GetKey ( data.type );
		if ( code != KeyCode.None )
		{
			// The checks run hold, press, release so the later edge wins: in the frame a key goes
			// down, both GetKey and GetKeyDown are true, and the result is OnPress.
			if ( OnHold ( code ) )
			{
				data.code = code;
				data.state = KeyState.Stay;
			}
			if ( OnPress ( code ) )
			{
				data.code = code;
				data.state = KeyState.OnPress;
			}
			if ( OnRelease ( code ) )
			{
				data.code = code;
				data.state = KeyState.OnRelease;
			}
			// An unbound key or one that is idle this frame yields null.
			if ( data.code != KeyCode.None )
			{
				return data;
			}
		}
		return null;
	}
	InputAxisData DetectAxisData ( string axis , ref float last )
	{
		if ( !string.IsNullOrEmpty ( axis ) )
		{
			InputAxisData axisData = new InputAxisData ();
			axisData.axis = axis;
			axisData.val = OnAxis ( axis );
			// States come from zero crossings: 0 then 0.5 gives OnPress, 0.5 then 0.8 gives Stay,
			// 0.8 then 0 gives OnRelease, and 0 then 0 gives None and returns null. A sign flip
			// such as 0.5 to -0.5 counts as Stay.
			if ( last == 0 && axisData.val != 0 )
			{
				axisData.state = KeyState.OnPress;
			}
			else if ( last != 0 && axisData.val != 0 )
			{
				axisData.state = KeyState.Stay;
			}
			else if ( last != 0 && axisData.val == 0 )
			{
				axisData.state = KeyState.OnRelease;
			}
			else
			{
				axisData.state = KeyState.None;
			}
			// The value is stored even when the state is None, so the next call compares against
			// it.
			last = axisData.val;
			if ( axisData.state != KeyState.None )
			{
				return axisData;
			}
		}
		return null;
	}
	InputKeyData GetAxisKey ( InputAxisData axisData , float last , InputKey positive , InputKey negative )
	{
		InputKeyData key = new InputKeyData ();
		// On release the value is 0, so the previous sample picks the direction: last 0.7 with val
		// 0 gives the positive key (Right or Up).
		if ( axisData.val == 0 )
			key.type = last > 0 ? positive : negative;
		else
			key.type = axisData.val > 0 ? positive : negative;
		key.state = axisData.state;
		return key;
	}
}

public class RawInputData {
	public InputAxisData xAxis;
	public InputAxisData yAxis;
	public Dictionary<InputKey , InputKeyData> inputKeys = new Dictionary<InputKey , InputKeyData> ();

	/// <summary>
	/// Each query is all-of: it is true only if every listed key is present (and, for the state
	/// queries, in that state). With no arguments it returns true.
	/// </summary>
	public bool Contains ( params InputKey [] keys )
	{
		foreach ( var k in keys )
			if ( !inputKeys.ContainsKey ( k ) )
				return false;
		return true;
	}
	public bool IsPress ( params InputKey [] keys )
	{
		foreach ( var k in keys )
			if ( !inputKeys.ContainsKey ( k ) || inputKeys [ k ].state != KeyState.OnPress )
				return false;
		return true;
	}
	public bool IsHold ( params InputKey [] keys )
	{
		foreach ( var k in keys )
			if ( !inputKeys.ContainsKey ( k ) || inputKeys [ k ].state != KeyState.Stay )
				return false;
		return true;
	}
	public bool IsRelease ( params InputKey [] keys )
	{
		foreach ( var k in keys )
			if ( !inputKeys.ContainsKey ( k ) || inputKeys [ k ].state != KeyState.OnRelease )
				return false;
		return true;
	}
	/// <summary>
	/// Needs every key pressed or every key held; a mix of pressed and held keys yields false.
	/// </summary>
	public bool IsAct ( params InputKey[] keys )
	{
		return IsPress ( keys ) || IsHold ( keys );
	}
}
public class InputAxisData {
	//input data
	public string axis;
	public float val;
	public KeyState state;
}
[System.Serializable]
public class InputKeyData {
	//input key & val
	public InputKey type;
	public KeyCode code;
	public KeyState state;
}
public class Sfx : MonoBehaviour {
	public static Sfx inst;
	public AudioSource aus;

	public AudioClip onPause;
	public AudioClip onContinue;
	public AudioClip onLevelUp;
	public AudioClip onGet2Life;
	public AudioClip onBonus;
	public AudioClip onSelect;
	public AudioClip onSelected;
	public AudioClip onTalk;
	public AudioClip onText;
	public AudioClip onTip;
	public AudioClip onTitle;

	void Awake ()
	{
		Sfx.inst = this;
	}
	public void Play ( AudioClip clip )
	{
		aus.PlayOneShot ( clip );
	}
	/// <summary>
	/// The source volume is set for this PlayOneShot call and then put back to its previous value.
	/// </summary>
	public void Play ( AudioClip clip , float volume )
	{
		float backupVolume = aus.volume;
		SetVolume ( volume );
		aus.PlayOneShot ( clip );
		aus.volume = backupVolume;
	}
	public void SetVolume ( float volume )
	{
		aus.volume = volume;
	}
}
