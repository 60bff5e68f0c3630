/*
 * xUnit tests that build the example levels, step them at 1/60 s a frame and check the scripts by
 * what they leave behind: texts, positions, counts of active clones, GameVariables statics and
 * saved prefs. Engine, Input, PlayerPrefs and GameVariables are all static, so parallel runs are
 * switched off and the constructor resets input and prefs before each test. Helpers clone a
 * template found by exact name to a point, count the active clones by their "(Clone)" suffix, and
 * read positions rounded to two decimals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts share one world: each test loads a level that the example builds and steps its frames.
public class Tests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this runs before every one; Time.time is not
	/// reset and keeps growing across tests.
	/// </summary>
	public Tests()
	{
		Levels.Register();
		PlayerPrefs.DeleteAll();
		Application.quitRequested = false;
		Input.buttonsHeld.Clear();
		Input.touchCount = 0;
		Input.acceleration = new(0, -1, 0);
	}

	static void Run(int frames)
	{
		for (; frames > 0; frames--)
			Engine.Step(1 / 60f);
	}

	static void Load(string level, int frames = 0)
	{
		Engine.Load(level);
		Run(frames);
	}

	// GameScene after its first frame, with no obstacles spawning; returns the Player.
	static GameObject Game()
	{
		Load("GameScene", 1);
		// Set after the first frame because, as the new-game test shows, that frame sets
		// maxObstacles to 10; setting it to 0 afterwards keeps the spawners from adding obstacles.
		GameVariables.maxObstacles = 0;
		return GameObject.Find("Player");
	}

	static void Place(string prefab, float x, float y) =>
		Object.Instantiate(Engine.objects.First(o => o.name == prefab), new Vector3(x, y, 0), Quaternion.identity);

	/// <summary>
	/// Destroyed clones drop out of Engine.objects at the end of the frame in which their time
	/// comes, so they stop counting from then on.
	/// </summary>
	static int Count(string prefab) => Engine.objects.Count(o => o.name == prefab + "(Clone)" && o.activeInHierarchy);
	static GUIText Text(string name) => GameObject.Find(name).GetComponent<GUIText>();
	static void Mouse(string name, string message) => GameObject.Find(name).SendMessage(message);
	/// <summary>
	/// Rounding to two decimals keeps float drift from failing exact comparisons with literals.
	/// </summary>
	static (double, double) At(GameObject o) => (System.Math.Round(o.transform.position.x, 2), System.Math.Round(o.transform.position.y, 2));

	static void SpawnEverySecond()
	{
		Engine.Load("GameScene");
		// Loads without stepping, so the new delays are in place before any script's Start or
		// Update runs.
		foreach (var spawner in Engine.objects.Select(o => o.GetComponent<ObstacleSpawn>()).Where(s => s != null))
			(spawner.minSpawnDelay, spawner.maxSpawnDelay) = (1, 2);
	}

	static int Fire()
	{
		int before = Count("Projectile");
		// Fire1 is held for exactly one frame, and the result is how many projectiles that frame
		// added.
		Input.buttonsHeld.Add("Fire1");
		Run(1);
		Input.buttonsHeld.Clear();
		return Count("Projectile") - before;
	}

	[Fact]
	public void MenuShowsSavedHighScore()
	{
		Load("MenuScene", 1);
		Assert.Equal("0", Text("High Score").text);
		PlayerPrefs.SetInt("highScore", 7);
		Run(1);
		Assert.Equal("7", Text("High Score").text);
	}

	[Fact]
	public void MenuItemsTintAndNewGameLoadsGameScene()
	{
		Load("MenuScene");
		foreach (var item in new[] { "New Game", "Reset", "Quit" })
		{
			Mouse(item, "OnMouseEnter");
			Assert.Equal(96 / 255f, Text(item).color.g);
			Mouse(item, "OnMouseExit");
			Assert.Equal(1, Text(item).color.g);
		}
		Mouse("New Game", "OnMouseDown");
		// OnMouseDown only requests the level; the stub loads it at the end of the next step.
		Run(1);
		Assert.NotNull(GameObject.Find("Player"));
	}

	[Fact]
	public void ResetClearsHighScore()
	{
		PlayerPrefs.SetInt("highScore", 9);
		Load("MenuScene");
		Mouse("Reset", "OnMouseDown");
		Run(1);
		Assert.Equal("0", Text("High Score").text);
	}

	[Fact]
	public void QuitAsksHostToStop()
	{
		Load("MenuScene");
		Mouse("Quit", "OnMouseDown");
		// No frame is needed, since Quit sets the flag at once.
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void NewGameSetsStateBeforeAnyUpdateAndHudShowsIt()
	{
		(GameVariables.currScore, GameVariables.currLives, GameVariables.gameOver) = (9, 0, true);
		Load("GameScene", 1);
		Assert.Equal((0, 5, 10, 0, false), (GameVariables.currScore, GameVariables.currLives, GameVariables.maxObstacles, GameVariables.currObstacles, GameVariables.gameOver));
		Assert.NotNull(GameObject.Find("Player"));
		GameVariables.currScore = 3;
		Run(1);
		Assert.Equal(("3", "5"), (Text("Score").text, Text("Lives").text));
	}

	[Fact]
	public void TiltTurnsAndThrustsAlongTheNoseWithinItsClamps()
	{
		var player = Game();
		Input.acceleration = new(0.05f, -1, 0);
		Run(54);
		Input.acceleration = new(1, -1, 0);
		Run(27);
		Input.acceleration = new(0, -0.1f, 0);
		Run(20);
		Input.acceleration = new(0, 1, 0);
		Run(10);
		Assert.Equal((0, 4), At(player));
	}

	[Fact]
	public void TouchFiresOncePerFireRateAndShotsFlyThenExpire()
	{
		Game();
		Input.touchCount = 1;
		Run(1);
		var shot = GameObject.Find("Projectile(Clone)");
		Run(29);
		Assert.Equal((3, (8.25, 0)), (Count("Projectile"), At(shot)));
		Input.touchCount = 0;
		Run(70);
		Assert.Equal(0, Count("Projectile"));
	}

	[Fact]
	public void ShotsSplitBigAsteroidsAndDestroySmallOnesAndEnemiesScoringUntilGameOver()
	{
		Game();
		GameVariables.currObstacles = 5;
		foreach (var (target, x, y) in new[] { ("Big Asteroid", 5, 0), ("Small Asteroid", -5, 0), ("Enemy", 0, 4) })
		{
			Place(target, x, y);
			Place("Projectile", x, y);
		}
		Run(1);
		Assert.Equal((3, 0, 0, 0, 2, 1), (Count("Small Asteroid"), Count("Big Asteroid"), Count("Enemy"), Count("Projectile"), Count("Big Explosion"), Count("Small Explosion")));
		Assert.Equal((3, 5), (GameVariables.currScore, GameVariables.currObstacles));
		Assert.Equal((0.25, 4), At(GameObject.Find("Weapon Upgrade(Clone)")));
		// Once gameOver is set, the next hit still removes the small asteroid (the count stays at
		// 3 after one more is placed) but adds no score.
		GameVariables.gameOver = true;
		Place("Small Asteroid", -5, 0);
		Place("Projectile", -5, 0);
		Run(1);
		Assert.Equal((3, 3), (GameVariables.currScore, Count("Small Asteroid")));
		Assert.All(Engine.objects.Where(o => o.name == "Small Asteroid(Clone)"), o => Assert.Equal(0, o.transform.position.z));
	}

	[Fact]
	public void PickUpGivesTripleShotsForItsDurationRestartedByTheNext()
	{
		Game().GetComponent<Player>().weaponUpgradeDuration = 1;
		Place("Weapon Upgrade", 0, 0);
		Run(30);
		Assert.Equal(0, Count("Weapon Upgrade"));
		Place("Weapon Upgrade", 0, 0);
		Run(44);
		Assert.Equal(3, Fire());
		Run(29);
		Assert.Equal(1, Fire());
	}

	[Fact]
	public void HitsCostALifeExceptInMercyTimeWhileTheShipBlinks()
	{
		var renderer = Game().GetComponent<Renderer>();
		GameVariables.currObstacles = 3;
		Place("Big Asteroid", 0, 0);
		Run(1);
		Assert.Equal((4, 2, 0, 1), (GameVariables.currLives, GameVariables.currObstacles, Count("Big Asteroid"), Count("Big Explosion")));
		Place("Enemy Projectile", 0, 0);
		// The alpha is sampled on each of 12 frames to catch the blink between 0.3 and 1.
		var alphas = Enumerable.Range(0, 12).Select(_ => { Run(1); return renderer.material.color.a; }).ToList();
		Assert.Equal((4, 0), (GameVariables.currLives, Count("Enemy Projectile")));
		Assert.Contains(0.3f, alphas);
		Assert.Contains(1f, alphas);
		// Two seconds later the mercy time is over, so the next hit costs a life and the alpha is
		// back at 1.
		Run(120);
		Place("Enemy Projectile", 0, 0);
		Run(1);
		Assert.Equal((3, 1f), (GameVariables.currLives, renderer.material.color.a));
	}

	[Fact]
	public void GameOverSavesHighScoreAndReturnsToMenu()
	{
		// An off-centre position, so the explosion's spot shows it was made where the ship was.
		Game().transform.position = new(2, 1, 0);
		(GameVariables.currScore, GameVariables.currLives) = (4, 0);
		Run(1);
		Assert.Equal((4, true, null), (PlayerPrefs.GetInt("highScore", 0), Text("Game Over Text").enabled, GameObject.Find("Player")));
		Assert.Equal((2, 1), At(GameObject.Find("Big Explosion(Clone)")));
		// After 171 frames (about 2.85 s) the menu is not loaded yet, and after 186 frames (3.1 s)
		// it is, so the return happens between the two.
		Run(170);
		Assert.Null(GameObject.Find("High Score"));
		Run(15);
		Assert.Equal("4", Text("High Score").text);
	}

	[Fact]
	public void LowerScoreDoesNotReplaceHighScore()
	{
		PlayerPrefs.SetInt("highScore", 10);
		Game();
		GameVariables.currScore = 4;
		// Holding Escape ends the game here, and the lower score of 4 leaves the saved 10 in
		// place.
		Input.buttonsHeld.Add("Escape");
		Run(1);
		Assert.Equal((true, 10), (GameVariables.gameOver, PlayerPrefs.GetInt("highScore", 0)));
	}

	[Fact]
	public void SpawnersMakeObstaclesThatDriftAlongTheirUpAxis()
	{
		SpawnEverySecond();
		Run(64);
		Assert.Equal((2, 1, 3), (Count("Big Asteroid"), Count("Enemy"), GameVariables.currObstacles));
		var asteroid = GameObject.Find("Big Asteroid(Clone)").transform;
		var drift = asteroid.position - new Vector3(-6, 4, 0);
		var up = asteroid.rotation * Vector3.up;
		// A cross product near 0 means the drift is parallel to the asteroid's up axis, and a
		// positive dot product means it moved forward along that axis.
		Assert.Equal(0, drift.x * up.y - drift.y * up.x, 4);
		Assert.True(drift.x * up.x + drift.y * up.y > 0);
	}

	[Fact]
	public void SpawnersStopAtTheCapAndWhenBlocked()
	{
		SpawnEverySecond();
		// A pickup placed at the enemy spawner's point (6, 4) keeps that spawner from spawning,
		// while the asteroid spawners still do.
		Place("Weapon Upgrade", 6, 4);
		Run(70);
		Assert.Equal((2, 0), (Count("Big Asteroid"), Count("Enemy")));
		// With the cap at the current count of 2, no further asteroid appears.
		GameVariables.maxObstacles = 2;
		Run(120);
		Assert.Equal(2, Count("Big Asteroid"));
	}

	[Fact]
	public void EnemyFiresAtThePlayer()
	{
		Game();
		Place("Enemy", 5, 0);
		Run(1);
		// The spawn point lies one unit along the enemy's local z, so it lands at (4, 0) when that
		// axis points from (5, 0) towards the player at the origin.
		Assert.Equal((4, 0), At(GameObject.Find("Enemy Projectile(Clone)")));
		Run(20);
		Assert.Equal((4, 0), (GameVariables.currLives, Count("Enemy Projectile")));
	}

	[Fact]
	public void EnemyStopsFiringWhenThePlayerIsGone()
	{
		Game();
		Place("Enemy", 5, 0);
		Run(1);
		Input.buttonsHeld.Add("Escape");
		Run(70);
		Assert.Equal(0, Count("Enemy Projectile"));
	}

	[Fact]
	public void OffScreenObjectReappearsAtTheOppositeEdge()
	{
		var player = Game();
		// Just past the view: with orthographicSize 5 and aspect 1.5 the camera at the origin sees
		// x from -7.5 to 7.5 and y from -5 to 5.
		player.transform.position = new(-7.6f, -5.2f, 0);
		Run(1);
		Assert.Equal((7.5, 5.1), At(player));
	}
}
