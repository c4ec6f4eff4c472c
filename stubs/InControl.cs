// Stand-in for the InControl input plug-in: the touch stick's axes (set by the host on a mobile
// run) and whether the on-screen controls are shown.
namespace InControl
{
	public class TwoAxisInputControl
	{
		public float X, Y;
	}

	public class InputDevice
	{
		public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();
	}

	public static class InputManager
	{
		public static readonly InputDevice ActiveDevice = new InputDevice();
	}

	public static class TouchManager
	{
		public static bool ControlsEnabled;
	}
}
