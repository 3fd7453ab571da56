/*
 * Shared by the gamepad bindings: the stick threshold of their direction flags.
 */
public class JoystickConfig
{
    public static float motionSensitivity = 0.5f;
}
