using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One world for all: each test loads a level that the example builds and steps its frames.
public class Tests
{
	public Tests()
	{
		Levels.Register();
		PlayerPrefs.DeleteAll();
		Application.quitRequested = false;
		Input.buttonsHeld.Clear();
		Input.touchCount = 0;
		Input.acceleration = new Vector3(0, -1, 0);
	}

	static void Run(int frames)
	{
		for (; frames > 0; frames--)
			Engine.Step(1 / 60f);
	}

	// GameScene after its first frame, with no obstacles spawning.
	static Transform Game()
	{
		Engine.Load("GameScene");
		Run(1);
		GameVariables.maxObstacles = 0;
		return GameObject.Find("Player").transform;
	}

	static GameObject Place(string prefab, float x, float y) =>
		(GameObject)Object.Instantiate(Engine.objects.First(o => o.name == prefab), new Vector3(x, y, 0), Quaternion.identity);

	static int Count(string name) => Engine.objects.Count(o => o.name == name && o.activeInHierarchy);
	static string Text(string name) => GameObject.Find(name).GetComponent<GUIText>().text;
	static void Mouse(string name, string message) => GameObject.Find(name).SendMessage(message);
	static void Spawners(int delay) => Engine.objects.Select(o => o.GetComponent<ObstacleSpawn>()).Where(s => s != null).ToList().ForEach(s => { s.minSpawnDelay = delay; s.maxSpawnDelay = delay + 1; });

	[Fact]
	public void MenuShowsSavedHighScore()
	{
		Engine.Load("MenuScene");
		Run(1);
		Assert.Equal("0", Text("High Score"));
		PlayerPrefs.SetInt("highScore", 7);
		Run(1);
		Assert.Equal("7", Text("High Score"));
	}

	[Fact]
	public void NewGameTintsAndLoadsGameScene()
	{
		Engine.Load("MenuScene");
		Mouse("New Game", "OnMouseEnter");
		Assert.Equal(192, GameObject.Find("New Game").GetComponent<GUIText>().color.b);
		Mouse("New Game", "OnMouseExit");
		Assert.Equal(255, GameObject.Find("New Game").GetComponent<GUIText>().color.b);
		Mouse("New Game", "OnMouseDown");
		Run(1);
		Assert.NotNull(GameObject.Find("Player"));
	}

	[Fact]
	public void ResetClearsHighScore()
	{
		PlayerPrefs.SetInt("highScore", 9);
		Engine.Load("MenuScene");
		Mouse("Reset", "OnMouseDown");
		Run(1);
		Assert.Equal("0", Text("High Score"));
	}

	[Fact]
	public void QuitAsksHostToStop()
	{
		Engine.Load("MenuScene");
		Mouse("Quit", "OnMouseDown");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void NewGameSetsStateBeforeAnyUpdateAndHudShowsIt()
	{
		GameVariables.currLives = 0;
		GameVariables.currScore = 9;
		GameVariables.gameOver = true;
		Engine.Load("GameScene");
		Run(1);
		Assert.Equal((0, 5, 10, 0, false), (GameVariables.currScore, GameVariables.currLives, GameVariables.maxObstacles, GameVariables.currObstacles, GameVariables.gameOver));
		Assert.NotNull(GameObject.Find("Player"));
		Assert.Equal("5", Text("Lives"));
		GameVariables.currScore = 3;
		Run(1);
		Assert.Equal("3", Text("Score"));
	}

	[Fact]
	public void TiltTurnsAndThrustsAlongTheNose()
	{
		var player = Game();
		Input.acceleration = new Vector3(0.05f, -1, 0);
		Run(108);
		Input.acceleration = new Vector3(0, -0.1f, 0);
		Run(30);
		Assert.Equal((0, 3.5), (System.Math.Round(player.position.x, 2), System.Math.Round(player.position.y, 2)));
	}

	[Fact]
	public void TiltIsClamped()
	{
		var player = Game();
		Input.acceleration = new Vector3(1, -1, 0);
		Run(54);
		Input.acceleration = new Vector3(0, 1, 0);
		Run(20);
		Assert.Equal((0, 3.33), (System.Math.Round(player.position.x, 2), System.Math.Round(player.position.y, 2)));
	}

	[Fact]
	public void TouchFiresAProjectileThatFliesAndExpires()
	{
		Game();
		Input.touchCount = 1;
		Run(1);
		Input.touchCount = 0;
		var shot = GameObject.Find("Projectile(Clone)").transform;
		Run(30);
		Assert.Equal((1, 8.5f, 0), (Count("Projectile(Clone)"), shot.position.x, shot.position.y));
		Run(40);
		Assert.Equal(0, Count("Projectile(Clone)"));
	}

	[Fact]
	public void FireRateLimitsShots()
	{
		Game();
		Input.buttonsHeld.Add("Fire1");
		Run(30);
		Assert.Equal(3, Count("Projectile(Clone)"));
	}

	[Fact]
	public void ShotsSplitBigAsteroidsAndDestroySmallOnesAndEnemies()
	{
		Game();
		GameVariables.currObstacles = 5;
		Place("Big Asteroid", 5, 0);
		Place("Small Asteroid", -5, 0);
		Place("Enemy", 0, 4);
		foreach (var (x, y) in new[] { (5, 0), (-5, 0), (0, 4) })
			Place("Projectile", x, y);
		Run(1);
		Assert.Equal((3, 0, 0, 0, 2, 1), (Count("Small Asteroid(Clone)"), Count("Big Asteroid(Clone)"), Count("Enemy(Clone)"), Count("Projectile(Clone)"), Count("Big Explosion(Clone)"), Count("Small Explosion(Clone)")));
		Assert.Equal((3, 5), (GameVariables.currScore, GameVariables.currObstacles));
		Assert.Equal(0.25f, GameObject.Find("Weapon Upgrade(Clone)").transform.position.x, 3);
	}

	[Fact]
	public void NoScoreAfterGameOver()
	{
		Game();
		GameVariables.gameOver = true;
		Place("Small Asteroid", -5, 0);
		Place("Projectile", -5, 0);
		Run(1);
		Assert.Equal((0, 0), (GameVariables.currScore, Count("Small Asteroid(Clone)")));
	}

	static int Fire()
	{
		int before = Count("Projectile(Clone)");
		Input.buttonsHeld.Add("Fire1");
		Run(1);
		Input.buttonsHeld.Clear();
		return Count("Projectile(Clone)") - before;
	}

	[Fact]
	public void PickUpGivesTripleShotsForItsDurationRestartedByTheNext()
	{
		Game().gameObject.GetComponent<Player>().weaponUpgradeDuration = 1;
		Place("Weapon Upgrade", 0, 0);
		Run(30);
		Assert.Equal(0, Count("Weapon Upgrade(Clone)"));
		Place("Weapon Upgrade", 0, 0);
		Run(44);
		Assert.Equal(3, Fire());
		Run(29);
		Assert.Equal(1, Fire());
	}

	static float Alpha(Transform player)
	{
		Run(1);
		return player.gameObject.GetComponent<Renderer>().material.color.a;
	}

	[Fact]
	public void RammingOrEnemyFireCostsALifeAndTheShipBlinksInMercyTime()
	{
		var player = Game();
		GameVariables.currObstacles = 3;
		Place("Big Asteroid", 0, 0);
		Run(1);
		Assert.Equal((4, 2, 0, 1), (GameVariables.currLives, GameVariables.currObstacles, Count("Big Asteroid(Clone)"), Count("Big Explosion(Clone)")));
		var alphas = Enumerable.Range(0, 12).Select(_ => Alpha(player)).ToList();
		Assert.Contains(0.3f, alphas);
		Assert.Contains(1f, alphas);
		Run(120);
		Assert.Equal(1f, Alpha(player));
		Place("Enemy Projectile", 0, 0);
		Run(1);
		Assert.Equal((3, 0), (GameVariables.currLives, Count("Enemy Projectile(Clone)")));
	}

	[Fact]
	public void SecondHitInMercyTimeCostsNoLife()
	{
		Game();
		Place("Big Asteroid", 0, 0);
		Run(1);
		Place("Enemy Projectile", 0, 0);
		Run(1);
		Assert.Equal((4, 0), (GameVariables.currLives, Count("Enemy Projectile(Clone)")));
	}

	[Fact]
	public void GameOverSavesHighScoreAndReturnsToMenu()
	{
		var player = Game();
		player.position = new Vector3(2, 1, 0);
		GameVariables.currScore = 4;
		GameVariables.currLives = 0;
		Run(1);
		Assert.Equal(4, PlayerPrefs.GetInt("highScore", 0));
		Assert.True(GameObject.Find("Game Over Text").GetComponent<GUIText>().enabled);
		Assert.Null(GameObject.Find("Player"));
		Assert.Equal(2, GameObject.Find("Big Explosion(Clone)").transform.position.x);
		Run(170);
		Assert.Null(GameObject.Find("High Score"));
		Run(15);
		Assert.Equal("4", Text("High Score"));
	}

	[Fact]
	public void LowerScoreDoesNotReplaceHighScore()
	{
		PlayerPrefs.SetInt("highScore", 10);
		Game();
		GameVariables.currScore = 4;
		Input.buttonsHeld.Add("Escape");
		Run(1);
		Assert.Equal((true, 10), (GameVariables.gameOver, PlayerPrefs.GetInt("highScore", 0)));
	}

	[Fact]
	public void SpawnersMakeObstaclesThatDriftAlongTheirUpAxis()
	{
		Engine.Load("GameScene");
		Spawners(1);
		Run(64);
		Assert.Equal((2, 1, 3), (Count("Big Asteroid(Clone)"), Count("Enemy(Clone)"), GameVariables.currObstacles));
		var asteroid = GameObject.Find("Big Asteroid(Clone)").transform;
		var drift = asteroid.position - new Vector3(-6, 4, 0);
		var up = asteroid.rotation * Vector3.up;
		Assert.Equal(0, asteroid.position.z);
		Assert.Equal(0, drift.x * up.y - drift.y * up.x, 4);
		Assert.True(drift.x * up.x + drift.y * up.y > 0);
	}

	[Fact]
	public void SpawnersStopAtTheCapAndWhenBlocked()
	{
		Engine.Load("GameScene");
		Spawners(1);
		Place("Weapon Upgrade", 6, 4);
		Run(70);
		Assert.Equal((2, 0), (Count("Big Asteroid(Clone)"), Count("Enemy(Clone)")));
		GameVariables.maxObstacles = 2;
		Run(120);
		Assert.Equal(2, Count("Big Asteroid(Clone)"));
	}

	[Fact]
	public void EnemyFiresAtThePlayer()
	{
		Game();
		Place("Enemy", 5, 0);
		Run(1);
		Assert.Equal(4, GameObject.Find("Enemy Projectile(Clone)").transform.position.x, 3);
		Run(20);
		Assert.Equal((4, 0), (GameVariables.currLives, Count("Enemy Projectile(Clone)")));
	}

	[Fact]
	public void EnemyStopsFiringWhenThePlayerIsGone()
	{
		Game();
		Place("Enemy", 5, 0);
		Run(1);
		Input.buttonsHeld.Add("Escape");
		Run(70);
		Assert.Equal(0, Count("Enemy Projectile(Clone)"));
	}

	[Fact]
	public void OffScreenObjectReappearsAtTheOppositeEdge()
	{
		var player = Game();
		player.position = new Vector3(-7.6f, -5.2f, 0);
		Run(1);
		Assert.Equal((7.5, 5.1), (System.Math.Round(player.position.x, 3), System.Math.Round(player.position.y, 3)));
	}
}
