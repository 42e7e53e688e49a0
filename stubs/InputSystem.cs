// Stand-in for Unity's Input System package: the value that its player input hands to an OnFire message.
// Host.cs sends OnFire when the typed lines press or release the button.
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        public bool isPressed { get; }
        internal InputValue(bool pressed) => isPressed = pressed;
    }
}
