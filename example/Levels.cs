/*
 * Builds each level by creating game objects, adding scripts and filling their fields, and
 * registers the builders by scene name so that Engine.Load can run them. Prefab makes inactive
 * templates for Object.Instantiate. The explosion, asteroid and projectile templates are made once
 * and shared by the Projectile, EnemyAttack and Player fields. Child hangs an offset, turned spawn
 * point under a ship or enemy. Spawner places an obstacle spawner at a fixed point with its delay
 * bounds.
 */
using UnityEngine;

// The two levels as their scenes would hold them, built in code. Art and sound are blank placeholders.
public static class Levels
{
	public static void Register()
	{
		// Keys must match the names given to Engine.Load and Application.LoadLevel; an unknown
		// name makes Engine.Load throw KeyNotFoundException.
		Application.levels["MenuScene"] = Menu;
		Application.levels["GameScene"] = Game;
	}

	static void Menu()
	{
		Camera();
		// Each entry's GUIText starts with its object name as its text, so GameObject.Find and the
		// host's mouse command reach it by that label.
		Text("New Game").AddComponent<MenuNewGame>();
		Text("Reset").AddComponent<MenuReset>();
		Text("Quit").AddComponent<MenuQuit>();
		Text("High Score").AddComponent<MenuHighScore>();
	}

	static void Game()
	{
		// This one blank clip is given to every sound field below.
		var sound = new AudioClip();
		Camera();
		new GameObject("Game Variables").AddComponent<GameVariables>();
		Text("Score").AddComponent<ScoreCounter>();
		Text("Lives").AddComponent<LivesCounter>();
		// Built disabled, so Print skips it until a script enables it; the game-over test expects
		// it enabled after the last life.
		Text("Game Over Text").GetComponent<GUIText>().enabled = false;

		var bigExplosion = Prefab("Big Explosion");
		var smallExplosion = Prefab("Small Explosion");
		var bigAsteroid = Asteroid("Big Asteroid", 1);
		var smallAsteroid = Asteroid("Small Asteroid", 0.5f);

		// The fields set below point at other templates, which lie outside the copied hierarchy,
		// so every clone Instantiate makes still refers to these same templates.
		var projectile = Prefab("Projectile", 0.2f).AddComponent<Projectile>();
		projectile.bigBoomSound = sound;
		projectile.smallBoomSound = sound;
		projectile.bigExplosion = bigExplosion;
		projectile.smallExplosion = smallExplosion;
		projectile.smallAsteroid = smallAsteroid;
		// Tagged PickUp, while the asteroids and the enemy are tagged Destroyable.
		projectile.weaponUpgrade = Prefab("Weapon Upgrade", 0.5f, "PickUp");

		var enemyProjectile = Prefab("Enemy Projectile", 0.2f);
		enemyProjectile.AddComponent<EnemyProjectile>();
		var enemy = Prefab("Enemy", 0.5f, "Destroyable");
		enemy.AddComponent<AudioSource>();
		var attack = enemy.AddComponent<EnemyAttack>();
		attack.enemyProjectile = enemyProjectile;
		// The enemy's spawn point sits one unit along its local z, with no turn.
		attack.enemyProjectileSpawn = Child(enemy, 0, 0, 1, 0);
		attack.enemyProjectileSound = sound;
		attack.fireRate = 1;

		// Built active, not as a template, so its scripts run from the first frame and
		// GameObject.Find("Player") finds it.
		var ship = new GameObject("Player");
		ship.AddComponent<Collider>();
		ship.AddComponent<Renderer>();
		ship.AddComponent<ScreenLoop>();
		var player = ship.AddComponent<Player>();
		player.shipProjectile = projectile.gameObject;
		// The main point is 1 unit ahead on x; the two bonus points sit at (0.8, 0.5) and (0.8,
		// -0.5), turned 15 and -15 degrees about z.
		player.projectileSpawn = Child(ship, 1, 0, 0, 0);
		player.bonusProjectileSpawn1 = Child(ship, 0.8f, 0.5f, 0, 15);
		player.bonusProjectileSpawn2 = Child(ship, 0.8f, -0.5f, 0, -15);
		player.bigExplosion = bigExplosion;
		player.smallExplosion = smallExplosion;
		player.bigAsteroid = bigAsteroid;
		player.smallAsteroid = smallAsteroid;
		player.projectileSound = sound;
		player.shipHitSound = sound;
		player.weaponUpgradeDuration = 5;

		// Asteroid spawners at the opposite corners (-6, 4) and (6, -4), an enemy spawner at (6,
		// 4); the last two arguments are the minimum and maximum delay.
		Spawner(bigAsteroid, -6, 4, 1, 3);
		Spawner(bigAsteroid, 6, -4, 2, 4);
		Spawner(enemy, 6, 4, 4, 6);
	}

	static void Camera()
	{
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
	}

	static GameObject Text(string name)
	{
		var text = new GameObject(name);
		text.AddComponent<GUIText>().text = name;
		return text;
	}

	// Inactive, so never updated itself; its clones are active.
	static GameObject Prefab(string name, float colliderRadius = 0, string tag = "Untagged")
	{
		var prefab = new GameObject(name) { tag = tag };
		prefab.SetActive(false);
		prefab.AddComponent<Renderer>();
		// With the default radius of 0 no collider is added, so the explosions take no part in
		// overlap tests.
		if (colliderRadius > 0)
			prefab.AddComponent<Collider>().radius = colliderRadius;
		return prefab;
	}

	static GameObject Asteroid(string name, float colliderRadius)
	{
		var asteroid = Prefab(name, colliderRadius, "Destroyable");
		asteroid.AddComponent<Movable>().moveSpeed = 2;
		asteroid.AddComponent<ScreenLoop>();
		return asteroid;
	}

	static Transform Child(GameObject parent, float x, float y, float z, float turn)
	{
		var child = new GameObject(parent.name + " Spawn").transform;
		// The parent is set first so that the local position and the turn, in degrees about z, are
		// taken relative to it.
		child.parent = parent.transform;
		child.localPosition = new(x, y, z);
		child.localRotation = Quaternion.Euler(0, 0, turn);
		return child;
	}

	static void Spawner(GameObject prefab, float x, float y, int minSpawnDelay, int maxSpawnDelay)
	{
		// Named after the template plus " Spawner"; the two asteroid spawners therefore share one
		// name.
		var spawner = new GameObject(prefab.name + " Spawner").AddComponent<ObstacleSpawn>();
		spawner.transform.position = new(x, y, 0);
		spawner.newAsteroid = prefab;
		spawner.minSpawnDelay = minSpawnDelay;
		spawner.maxSpawnDelay = maxSpawnDelay;
	}
}
