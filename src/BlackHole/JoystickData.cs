/*
 * Plain holder for one joystick reading: direction as radians and angles, plus power.
 */
namespace BlackHole
{
    //摇杆数据
    public class JoystickData
    {
        public float radians;
        public float angle;
        public float angle360;
        public float power;
    }
}
