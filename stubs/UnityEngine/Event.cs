// Engine stand-in: the GUI event that OnGUI reads (the host sets a key press as the current event).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8
	}

	public class Event
	{
		public static Event current { get; set; } = new Event();

		public EventType type { get; set; } = EventType.Repaint;

		public KeyCode keyCode { get; set; }
	}
}
