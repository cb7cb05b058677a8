// The host: plays the engine's part for the game in a console. It makes the scene's two objects,
// runs frames at 30 a second and turns typed lines into touches, clicks and what the screen shows.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const float FrameTime = 1f / 30;
	private const int GestureFrames = 10;
	private static GameObject sCamera;
	private static GameObject sMain;

	public static void Main()
	{
		Start();
		string line;
		while((line = System.Console.ReadLine()) != null)
		{
			System.Console.Write(Run(line));
		}
	}

	// Joins a fresh scene, leaving the one before.
	public static Play.Main Start()
	{
		if(sMain != null)
		{
			Object.Destroy(sMain);
			Object.Destroy(sCamera);
		}
		Input.SetTouches();
		sCamera = new GameObject("Main Camera");
		sCamera.AddComponent<Camera>();
		sMain = new GameObject("Main");
		Play.Main main = sMain.AddComponent<Play.Main>();
		Frames(1);
		return main;
	}

	public static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
		{
			Engine.RunFrame(FrameTime);
		}
	}

	public static void Wait(float seconds)
	{
		Frames((int)System.Math.Round(seconds / FrameTime));
	}

	public static void Tap(float x, float y)
	{
		Touch(1, t => new[] { new Vector2(x, y) });
	}

	// One finger down at (x, y) and moved by (dx, dy).
	public static void Drag(float x, float y, float dx, float dy)
	{
		Touch(GestureFrames, t => new[] { new Vector2(x + dx * t, y + dy * t) });
	}

	// Two fingers about the screen's middle, spread by distance (closer when negative).
	public static void Pinch(float distance)
	{
		Touch(GestureFrames, t => {
			float half = (400 + distance * t) / 2;
			return new[] { new Vector2(Screen.width / 2 - half, Screen.height / 2), new Vector2(Screen.width / 2 + half, Screen.height / 2) };
		});
	}

	// The fingers over the frames, t running from 0 to 1, then lifted for a frame.
	private static void Touch(int frames, System.Func<float, Vector2[]> fingers)
	{
		for(int i = 0; i < frames; i++)
		{
			Input.SetTouches(fingers(i / System.Math.Max(frames - 1f, 1)));
			Frames(1);
		}
		Input.SetTouches();
		Frames(1);
	}

	public static bool Press(string name)
	{
		Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
		if(button == null)
		{
			return false;
		}
		button.onClick.Invoke();
		return true;
	}

	// The texts and buttons, the camera, and the objects whose name holds word, at the screen
	// position of their middle (the top of a box).
	public static string Look(string word = null)
	{
		StringBuilder screen = new StringBuilder();
		foreach(Text text in Object.FindObjectsOfType<Text>())
		{
			screen.AppendLine("text " + text.name + ": " + text.text);
		}
		foreach(Button button in Object.FindObjectsOfType<Button>())
		{
			screen.AppendLine("button " + button.name);
		}
		screen.AppendLine("camera " + Camera.main.transform.position);
		foreach(GameObject gameObject in Object.FindObjectsOfType<GameObject>().Where(o => word != null && o.name.Contains(word)))
		{
			Vector3 point = gameObject.transform.position;
			if(gameObject.GetComponent<BoxCollider>() != null)
			{
				point.y += gameObject.transform.localScale.y / 2;
			}
			Vector3 onScreen = Camera.main.WorldToScreenPoint(point);
			screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F0}, {2:F0})", gameObject.name, onScreen.x, onScreen.y));
		}
		return screen.ToString();
	}

	public static string Run(string line)
	{
		string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		switch(words.FirstOrDefault())
		{
			case null:
				return "";
			case "tap" when numbers.Length == 2:
				Tap(numbers[0], numbers[1]);
				return "";
			case "drag" when numbers.Length == 4:
				Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
				return "";
			case "pinch" when numbers.Length == 1:
				Pinch(numbers[0]);
				return "";
			case "wait" when numbers.Length == 1:
				Wait(numbers[0]);
				return "";
			case "press" when words.Length == 2:
				return Press(words[1]) ? "" : "no button " + words[1] + "\n";
			case "look" when words.Length <= 2:
				return Look(words.ElementAtOrDefault(1));
			default:
				return "commands: tap X Y, drag X Y DX DY, pinch D, press NAME, wait S, look [WORD]\n";
		}
	}
}
