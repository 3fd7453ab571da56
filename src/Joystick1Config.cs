/*
 * Fixed bindings for the first gamepad: button KeyCodes and input axis names. The axis names must
 * be defined in the project's input settings for Input.GetAxis to read them. Static properties
 * turn the axes into vectors, angles and four direction flags.
 */
using UnityEngine;

public class Joystick1Config : JoystickConfig
{
    public static KeyCode a = KeyCode.Joystick1Button0;
    public static KeyCode b = KeyCode.Joystick1Button1;
    public static KeyCode x = KeyCode.Joystick1Button2;
    public static KeyCode y = KeyCode.Joystick1Button3;
    public static KeyCode lShoulder = KeyCode.Joystick1Button4;
    public static KeyCode rShoulder = KeyCode.Joystick1Button5;
    public static KeyCode lTrigger = KeyCode.Joystick1Button6;
    public static KeyCode rTrigger = KeyCode.Joystick1Button7;
    public static KeyCode lStick = KeyCode.Joystick1Button8;
    public static KeyCode rStick = KeyCode.Joystick1Button9;
    public static KeyCode start = KeyCode.Joystick1Button10;
    public static KeyCode back = KeyCode.Joystick1Button11;

    public static string lStickXAxis = "Joy_1_x";
    public static string lStickYAxis = "Joy_1_y";
    public static string rStickXAxis = "Joy_1_r_x";
    public static string rStickYAxis = "Joy_1_r_y";

    public static string triggerAxis = "Joy_1_Trigger";

    public static string crossAxisX = "Joy_1_Cross_x";
    public static string crossAxisY = "Joy_1_Cross_y";

    public static Vector2 StickL { get { return new Vector2(Input.GetAxis(lStickXAxis), Input.GetAxis(lStickYAxis)); } }
    /// <summary>
    /// Angle in degrees from the left direction, positive when the stick points up. Left gives 0,
    /// up gives 90, down gives -90, and right gives -180, because y = 0 counts as negative. A
    /// centered stick also gives 0.
    /// </summary>
    public static float StickLAngle { get { var stick = StickL; if (stick.magnitude == 0) { return 0; } return Vector2.Angle(Vector2.left, stick) * (stick.y > 0 ? 1f : -1f); } }
    public static Vector2 StickR { get { return new Vector2(Input.GetAxis(rStickXAxis), Input.GetAxis(rStickYAxis)); } }
    public static float StickRAngle { get { var stick = StickR; if (stick.magnitude == 0) { return 0; } return Vector2.Angle(Vector2.left, stick) * (stick.y > 0 ? 1f : -1f); } }
    public static float TriggerAxis { get { return Input.GetAxis(triggerAxis); } }
    public static Vector2 Cross { get { return new Vector2(Input.GetAxis(crossAxisX), Input.GetAxis(crossAxisY)); } }

    /// <summary>
    /// A direction is on when its axis reaches the inherited motionSensitivity threshold, including
    /// exactly reaching it. Up and Right read separate axes, so both can be true at once.
    /// </summary>
    public static bool Up { get { return Input.GetAxis(lStickYAxis) >= JoystickConfig.motionSensitivity; } }
    public static bool Down { get { return Input.GetAxis(lStickYAxis) <= -JoystickConfig.motionSensitivity; } }
    public static bool Left { get { return Input.GetAxis(lStickXAxis) <= -JoystickConfig.motionSensitivity; } }
    public static bool Right { get { return Input.GetAxis(lStickXAxis) >= JoystickConfig.motionSensitivity; } }
}
