// The host's part that Unity plays: builds the scene that a scene file would hold, feeds input and contacts, prints the screen as a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

/// <summary>
/// Drives one game from text commands: each Run feeds input or contacts to the stub engine for some
/// frames and returns prints plus a status line.
/// </summary>
public class Game {
	public GameManager manager;
	public GameObject paddle, wall, ground, leftStop, rightStop;
	public Light light;
	/// <summary>
	/// Count of Engine.sounds entries already shown, so Screen reports each sound once.
	/// </summary>
	int heard;

	/// <summary>
	/// Builds and wires every object first; Engine.Load at the end adds them all before waking any,
	/// so no Awake runs on a half-built scene.
	/// </summary>
	public Game()
	{
		GameObject soundEffects = Make("SoundEffects");
		soundEffects.AddComponent<AudioSource>();
		SoundEffects clips = soundEffects.AddComponent<SoundEffects>();
		// Each AudioClip field gets a clip named after it, so Engine.sounds records names such as
		// wallCollision.
		foreach (FieldInfo field in typeof(SoundEffects).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			field.SetValue(clips, new AudioClip { name = field.Name });
		GameObject camera = Make("Main Camera");
		camera.transform.position = new Vector3(0f, 0f, -20f);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject lamp = Make("Light");
		light = lamp.AddComponent<Light>();
		lamp.AddComponent<RandomLightColor>();

		paddle = Solid("Paddle", 0f, -8f, 4f, 1f, "Paddle");
		paddle.AddComponent<PlayerScript>();
		// Made at (0, -7) and then parented; the parent setter keeps that spot, so it rides one
		// unit above the paddle.
		Make("SpawnPoint", 0f, -7f).transform.parent = paddle.transform;
		wall = Solid("Top Wall", 0f, 10f, 24f, 1f, "Wall");
		GameObject leftWall = Solid("Left Wall", -12f, 0f, 1f, 20f, "Wall");
		GameObject rightWall = Solid("Right Wall", 12f, 0f, 1f, 20f, "Wall");
		ground = Solid("Ground", 0f, -10f, 24f, 1f, "Ground");
		leftStop = Solid("Left Stop", -10f, -8f, 1f, 1f, "Untagged");
		rightStop = Solid("Right Stop", 10f, -8f, 1f, 1f, "Untagged");
		// As triggers, the stops get OnTriggerEnter from Engine.Collide, not OnCollisionEnter.
		leftStop.collider.isTrigger = rightStop.collider.isTrigger = true;

		GameObject gibs = Make("Gibs");
		gibs.AddComponent<ParticleSystem>().duration = 1f;
		GameObject[] columns = new GameObject[5];
		for (int i = 0; i < columns.Length; i++) {
			// Columns stand at x = -8, -4, 0, 4 and 8, each with bricks at y 4 and 6: ten bricks
			// in all.
			columns[i] = Make("Column", i * 4f - 8f, 0f);
			for (int j = 0; j < 2; j++) {
				GameObject brick = Solid("Brick", i * 4f - 8f, 4f + j * 2f, 3f, 1f, "Brick");
				brick.AddComponent<BrickScript>().explosionParticles = gibs.GetComponent<ParticleSystem>();
				brick.AddComponent<Animator>();
				brick.AddComponent<Renderer>();
				brick.transform.parent = columns[i].transform;
			}
			// Engine.Wake skips inactive columns, so their bricks wake only when a column is set
			// active.
			columns[i].SetActive(false);
		}

		// Left out of Engine.Load, the ball never joins the scene or wakes; it is only the
		// template for ballPrefab, and clones copy its hidden explosion.
		GameObject ball = Solid("Ball", 0f, 0f, 1f, 1f, "Untagged");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Renderer>();
		ball.AddComponent<BallScript>();
		GameObject explosion = Make("Explosion");
		explosion.AddComponent<ParticleSystem>().duration = 1f;
		explosion.AddComponent<BallExplosion>();
		explosion.transform.parent = ball.transform;
		explosion.SetActive(false);

		GameObject canvas = Make("Canvas");
		canvas.AddComponent<GUIManager>();
		GameObject managerObject = Make("GameManager");
		manager = managerObject.AddComponent<GameManager>();
		manager.columns = columns;
		manager.soundEffectsObject = soundEffects;
		manager.paddle = paddle;
		manager.ballPrefab = ball;
		manager.scoreText = Label(canvas, "Score", "Score: 0");
		manager.comboText = Label(canvas, "Combo", "Combo: x1");
		manager.ballsText = Label(canvas, "Balls", "Balls: 5");
		GameObject playAgain = Make("PlayAgain");
		playAgain.transform.parent = canvas.transform;
		manager.playAgain = playAgain.AddComponent<Button>();

		// Only roots are listed; Engine.Add walks children, so bricks and labels come in through
		// their parents.
		Engine.Load(new[] { soundEffects, camera, lamp, paddle, wall, leftWall, rightWall, ground, leftStop, rightStop }.Concat(columns).Concat(new[] { canvas, managerObject }).ToArray());
	}

	static GameObject Make(string name, float x = 0f, float y = 0f)
	{
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, y, 0f);
		return made;
	}

	/// <summary>
	/// The scale is the box Physics.Raycast tests, e.g. the paddle spans x -2 to 2 and y -8.5 to
	/// -7.5.
	/// </summary>
	static GameObject Solid(string name, float x, float y, float width, float height, string tag)
	{
		GameObject solid = Make(name, x, y);
		solid.tag = tag;
		solid.transform.localScale = new Vector3(width, height, 1f);
		solid.AddComponent<Collider>();
		return solid;
	}

	static Text Label(GameObject canvas, string name, string text)
	{
		GameObject label = Make(name);
		label.transform.parent = canvas.transform;
		Text shown = label.AddComponent<Text>();
		shown.text = text;
		return shown;
	}

	// Runs one command and returns what the screen shows after it.
	public string Run(string command)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		string[] words = command.Split(' ');
		switch (words[0]) {
		case "space":
			Frames(1, KeyCode.Space);
			break;
		case "left":
			Frames(int.Parse(words[1]), KeyCode.LeftArrow);
			break;
		case "right":
			Frames(int.Parse(words[1]), KeyCode.RightArrow);
			break;
		case "wait":
			Frames(int.Parse(words[1]));
			break;
		case "touch":
			// The touch lasts one frame; the phase word ignores case and the position is in the
			// camera's 800 x 600 pixels.
			Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(words[1], true), position = new Vector3(int.Parse(words[2]), int.Parse(words[3]), 0f), tapCount = 1 } };
			Frames(1);
			Input.touches = new Touch[0];
			break;
		case "hit":
			// Any word other than brick, wall or paddle means the ground; brick n picks
			// manager.bricks[n].
			Hit(words[1] == "brick" ? manager.bricks[int.Parse(words[2])] : words[1] == "wall" ? wall : words[1] == "paddle" ? paddle : ground);
			break;
		case "stop":
			Engine.Collide(paddle, words[1] == "left" ? leftStop : rightStop);
			Frames(1);
			break;
		case "playagain":
			// Presses the button only while it is shown.
			if (manager.playAgain.gameObject.activeSelf)
				manager.RestartGame();
			Frames(1);
			break;
		}
		Console.SetOut(console);
		return printed + Screen();
	}

	/// <summary>
	/// Frame copies keys to lastKeys, so GetKeyDown holds only in a run's first frame: left 5 is
	/// one key-down and five held frames.
	/// </summary>
	void Frames(int count, params KeyCode[] keys)
	{
		for (int i = 0; i < count; i++) {
			Input.keys = keys;
			Engine.Frame();
		}
		Input.keys = new KeyCode[0];
	}

	// The oldest ball in flight touches the target; a brick's death animation then ends.
	void Hit(GameObject target)
	{
		// The first existing ball with no parent and its collider on; with none, nothing happens
		// and no frame runs.
		GameObject ball = manager.ballsInPlay.FirstOrDefault(b => b && b.transform.parent == null && b.collider.enabled);
		if (ball == null)
			return;
		Engine.Collide(ball, target);
		// Only bricks carry an Animator; a brick the contact marked dead has its animation ended
		// at once.
		Animator animator = target.GetComponent<Animator>();
		if (animator != null && animator.GetBool("IsDead"))
			target.SendMessage("DeathAnimationEnded");
		Frames(1);
	}

	string Screen()
	{
		// Destroyed balls stay in ballsInPlay, so the bool test drops them; speed is the first
		// launched ball's, or 0.
		GameObject[] balls = manager.ballsInPlay.Where(b => b).ToArray();
		GameObject[] launched = balls.Where(b => b.transform.parent == null).ToArray();
		float speed = launched.Length > 0 ? launched[0].GetComponent<BallScript>().currentSpeed : 0f;
		Color color = light.color;
		// Invariant keeps a point as decimal separator in any culture, e.g. paddle 2.00.
		string line = Invariant($"{manager.scoreText.text} | {manager.comboText.text} | {manager.ballsText.text} | paddle {paddle.transform.position.x:F2} | balls {balls.Length} launched {launched.Length} speed {speed:F2} | bricks {manager.bricks.Count(b => b.renderer.enabled)}/{manager.bricks.Count} | columns {manager.columns.Count(c => c.activeSelf)} | light {color.r:F2} {color.g:F2} {color.b:F2}");
		if (Engine.sounds.Count > heard)
			line += "\nsounds: " + string.Join(", ", Engine.sounds.Skip(heard));
		heard = Engine.sounds.Count;
		return line;
	}

	/// <summary>
	/// Reads commands until input ends, printing each screen.
	/// </summary>
	static void Main()
	{
		Game game = new Game();
		for (string command; (command = Console.ReadLine()) != null; )
			Console.WriteLine(game.Run(command));
	}
}
