using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The player's hole. A touch dragged from where it went down works as a joystick: the hole
    /// moves that way on the map (screen up is +z) at MoveSpeed times the joystick's power.
    /// </summary>
    public class PlayerHole : BasePlayer
    {
        public JoystickData Joystick = new JoystickData();
        private Vector3 _touchStart;

        /// <summary>The hole moves before its overlap check, so a rival it runs onto is its own kill.</summary>
        protected override void Update()
        {
            if (Input.GetMouseButtonDown(0)) _touchStart = Input.mousePosition;
            Joystick.power = 0;
            if (Input.GetMouseButton(0))
            {
                Vector3 drag = Input.mousePosition - _touchStart;
                Joystick.radians = Mathf.Atan2(drag.y, drag.x);
                Joystick.angle = Joystick.radians * Mathf.Rad2Deg;
                Joystick.angle360 = (Joystick.angle + 360) % 360;
                Joystick.power = Mathf.Clamp01(drag.magnitude / 100f);
            }
            if (IsGameStart && !IsDead && Joystick.power > 0)
            {
                Vector3 direction = new Vector3(Mathf.Cos(Joystick.radians), 0, Mathf.Sin(Joystick.radians));
                transform.position = SceneMgr.Instance.ClampInMap(transform.position + direction * MoveSpeed * Joystick.power * Time.deltaTime);
            }
            base.Update();
        }
    }
}
