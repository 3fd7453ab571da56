/*
 * Static input bindings for the second joystick. They wrap named Input Manager axes and Joystick2
 * button key codes, and expose the stick vectors, stick angles, trigger, D-pad and threshold-based
 * directions.
 */
using UnityEngine;

public class Joystick2Config : JoystickConfig {
	public static Vector2 StickL {
		get {
			return new Vector2 ( Input.GetAxis ( lStickXAxis ) , Input.GetAxis ( lStickYAxis ) );
		}
	}
	/// <summary>
	/// Returns a signed angle measured from the left direction. Vector2.Angle gives 0 to 180, and
	/// the sign of y makes it negative below the axis: (0,1) gives 90, (0,-1) gives -90, and (1,0)
	/// gives -180 because y of 0 counts as negative. A centred stick returns 0, the same as a stick
	/// pushed fully left.
	/// </summary>
	public static float StickLAngle {
		get {
			var v = StickL;
			if ( v.magnitude == 0 )
				return 0;
			return Vector2.Angle ( Vector2.left , v ) * ( v.y > 0 ? 1 : -1 );
		}
	}
	public static Vector2 StickR {
		get {
			return new Vector2 ( Input.GetAxis ( rStickXAxis ) , Input.GetAxis ( rStickYAxis ) );
		}
	}
	public static float StickRAngle {
		get {
			var v = StickR;
			if ( v.magnitude == 0 )
				return 0;
			return Vector2.Angle ( Vector2.left , v ) * ( v.y > 0 ? 1 : -1 );
		}
	}
	public static float TriggerAxis {
		get {
			return Input.GetAxis ( triggerAxis );
		}
	}
	public static Vector2 Cross {
		get {
			return new Vector2 ( Input.GetAxis ( crossAxisX ) , Input.GetAxis ( crossAxisY ) );
		}
	}
	/// <summary>
	/// Each direction compares one raw left-stick axis with JoystickConfig.motionSensitivity,
	/// inclusive, so a value exactly at the threshold counts as pressed.
	/// </summary>
	public static bool Up {
		get {
			return Input.GetAxis ( lStickYAxis ) >= JoystickConfig.motionSensitivity;
		}
	}
	public static bool Down {
		get {
			return Input.GetAxis ( lStickYAxis ) <= -JoystickConfig.motionSensitivity;
		}
	}
	public static bool Left {
		get {
			return Input.GetAxis ( lStickXAxis ) <= -JoystickConfig.motionSensitivity;
		}
	}
	public static bool Right {
		get {
			return Input.GetAxis ( lStickXAxis ) >= JoystickConfig.motionSensitivity;
		}
	}
	public static KeyCode a = KeyCode.Joystick2Button0;
	public static KeyCode b = KeyCode.Joystick2Button1;
	public static KeyCode x = KeyCode.Joystick2Button2;
	public static KeyCode y = KeyCode.Joystick2Button3;
	public static KeyCode lShoulder = KeyCode.Joystick2Button4;
	public static KeyCode rShoulder = KeyCode.Joystick2Button5;
	public static KeyCode lTrigger = KeyCode.Joystick2Button6;
	public static KeyCode rTrigger = KeyCode.Joystick2Button7;
	public static KeyCode lStick = KeyCode.Joystick2Button8;
	public static KeyCode rStick = KeyCode.Joystick2Button9;

	public static KeyCode start = KeyCode.Joystick2Button10;
	public static KeyCode back = KeyCode.Joystick2Button11;

	/// <summary>
	/// These names must exist in the Input Manager; otherwise Input.GetAxis raises an error.
	/// </summary>
	public static string lStickXAxis = "Joy_2_x";
	public static string lStickYAxis = "Joy_2_y";
	public static string rStickXAxis = "Joy_2_r_x";
	public static string rStickYAxis = "Joy_2_r_y";
	public static string triggerAxis = "Joy_2_Trigger";
	public static string crossAxisX = "Joy_2_Cross_x";
	public static string crossAxisY = "Joy_2_Cross_y";
}
