/*
 * Drives the dispenser through Scene and checks what it launches: difficulty rolls, the
 * first-frame kind, wave timing and positions, relax and fruit-only modes, bonus bananas, pause,
 * and pool reuse. The dispenser reads static state, so the constructor resets it and fixes the
 * random seed before each test, which makes every roll and asserted outcome repeat from run to
 * run. Most tests build a Scene, run it for some seconds, then inspect Scene.launches or the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The dispenser's state is static (SharedSettings, gravity, the pool registry).
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class DispenserTests
{
	/// <summary>
	/// Launch names as Scene records them, which differ from the prefab names asked of the pool in
	/// the last test.
	/// </summary>
	static readonly string[] Fruit = { "AppleGreen", "AppleRed", "AvocadoBlack", "AvocadoGray", "Banana", "BananaBright", "GrapefruitRed", "GrapefruitYellow", "Kiwi", "KiwiBright", "Lemon", "Orange", "OrangeBright", "Pear", "Pineapple", "Strawberry", "Tomato", "Watermelon" };
	/// <summary>
	/// Bonus kinds, which Waves filters out so they are not counted as part of a wave.
	/// </summary>
	static readonly string[] Bananas = { "BananaBlue", "BananaGreen", "BananaRed" };

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every one of them; a test that
	/// needs another mode or counter sets it after this and before building its Scene.
	/// </summary>
	public DispenserTests ()
	{
		SharedSettings.strMode = null;
		SharedSettings.scenceStart = 0;
		SharedSettings.positionX = 0;
		UnityEngine.Random.seed = 2;
	}

	static float Private (Scene scene, string field)
	{
		// Throws if no non-public instance field has that name or if its value is not a float.
		return (float)typeof (FruitDispenser_Arcade).GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (scene.dispenser);
	}

	// The launches of each wave, grouped by frame: all but the first fruit and the bananas.
	static List<IGrouping<float, (float time, Transform body, string name, Vector3 position, Vector3 velocity)>> Waves (Scene scene)
	{
		// Skip(1) drops the first-frame launch. GroupBy keeps first-appearance order, so the waves
		// come out in time order and launches from one frame form one wave.
		return scene.launches.Skip (1).Where (l => !Bananas.Contains (l.name)).GroupBy (l => l.time).ToList ();
	}

	[Fact]
	public void AwakeRollsOneOfFourDifficultiesThatReseedTheRolls ()
	{
		// Expected powerMod for each gravity that Awake can leave behind; gravity is how the test
		// tells which difficulty was rolled.
		var power = new Dictionary<float, float> { { -2, 1 }, { -3, 0.825f }, { -4, 0.7f }, { -5, 0.625f } };
		var nextRoll = new Dictionary<float, float> ();
		for (int seed = 0; seed < 40; seed++) {
			UnityEngine.Random.seed = seed;
			SharedSettings.LoadLevel = 0;
			Scene scene = new Scene ();
			float gravity = Physics.gravity.y;
			Assert.Equal (power [gravity], Private (scene, "powerMod"));
			Assert.InRange (Private (scene, "fTime"), 0.6f, gravity == -2 ? 1 : 1.2f);
			Assert.Equal (gravity == -2 ? 1 : 0, SharedSettings.LoadLevel);
			// scenceStart is reset only once per test, so each of the 40 scenes adds one: after
			// seed 0 it is 1, after seed 39 it is 40.
			Assert.Equal (seed + 1, SharedSettings.scenceStart);
			float roll = UnityEngine.Random.Range (0f, 1f);
			// The first roll after Awake must be the same for every seed that lands on the same
			// gravity. GetValueOrDefault returns the roll itself the first time a gravity is seen.
			Assert.Equal (nextRoll.GetValueOrDefault (gravity, roll), roll);
			nextRoll [gravity] = roll;
		}
		// All four difficulties must turn up among the 40 seeds.
		Assert.Equal (4, nextRoll.Count);
	}

	[Theory]
	[InlineData (4, "BananaBright", 5)]
	[InlineData (17, "AppleGreen", 0)]
	public void FirstFrameLaunchesTheKindOfTheSceneCounter (int before, string name, int after)
	{
		SharedSettings.scenceStart = before;
		Scene scene = new Scene ();
		scene.Run (1 / 30f);
		var launch = Assert.Single (scene.launches);
		Assert.Equal (name, launch.name);
		// The second case shows the counter going from 17 to 0.
		Assert.Equal (after, SharedSettings.scenceStart);
		Assert.True (launch.velocity.y > 0);
	}

	[Fact]
	public void WavesComeEveryFTimeOnceTheTimerRunsOut ()
	{
		Scene scene = new Scene ();
		// Only the first-frame launch is expected before the 3-second timer runs out.
		scene.Run (2.9f);
		Assert.Single (scene.launches);
		scene.Run (20);
		// For gravity -2 and powerMod 1, speed is 3, so every launch must rise at between 4.59 and
		// 5.7.
		float fTime = Private (scene, "fTime"), speed = -Physics.gravity.y * 1.5f * Private (scene, "powerMod");
		var waves = Waves (scene);
		Assert.InRange (waves [0].Key, 3, 3.1f);
		for (int i = 1; i < waves.Count; i++)
			Assert.InRange (waves [i].Key - waves [i - 1].Key, fTime - 0.001f, fTime + 0.04f);
		Assert.All (waves, wave => Assert.True (wave.Count () <= 3 && wave.All (l => Fruit.Contains (l.name)) || wave.Single ().name == "bomb"));
		Assert.Contains (waves, wave => wave.First ().name == "bomb");
		Assert.Contains (waves, wave => wave.Count () > 1);
		Assert.All (scene.launches, l => Assert.InRange (l.velocity.y, 1.7f * 0.9f * speed, 1.9f * speed));
		Assert.All (scene.pool.spawned, body => Assert.NotEqual (default, body.GetComponent<Rigidbody> ().angularVelocity));
		Assert.Equal (scene.launches.Count, scene.dispenser.GetComponent<AudioSource> ().oneShotsPlayed);
	}

	[Fact]
	public void LaunchesSpaceOutInXAndCycleInZ ()
	{
		Scene scene = new Scene ();
		scene.Run (30);
		float[] cycle = { -6.7f, -6.9f, -7.1f, -7.3f, -6.5f };
		var launches = scene.launches;
		for (int i = 0; i < launches.Count; i++) {
			Assert.Equal (cycle [i % 5], launches [i].position.z, 3);
			float x = launches [i].position.x, last = i > 0 ? launches [i - 1].position.x : 0;
			Assert.InRange (x, -2, 2);
			// Each x must be at least 1.5 from the last, exactly 0.8 above it, or -2; the first
			// launch is compared with 0.
			Assert.True (Math.Abs (x - last) >= 1.5f || Math.Abs (x - last - 0.8f) < 0.0001f || x == -2, $"{last} then {x}");
		}
	}

	[Fact]
	public void RelaxModeLaunchesNoBomb ()
	{
		SharedSettings.strMode = "RELAX";
		Scene scene = new Scene ();
		scene.Run (30);
		Assert.DoesNotContain (scene.launches, l => l.name == "bomb");
		Assert.Contains (scene.launches, l => l.time > 3 && Fruit.Contains (l.name));
	}

	[Fact]
	public void FruitOnlyWavesDropFourFruitFromAbove ()
	{
		// Scene sets fruitOnly after Awake, because Awake clears it.
		Scene scene = new Scene (fruitOnly: true);
		scene.Run (15);
		var waves = Waves (scene);
		Assert.True (waves.Count > 5);
		Assert.All (waves, wave => Assert.Equal (4, wave.Count ()));
		Assert.All (waves.SelectMany (wave => wave), l => {
			Assert.Contains (l.name, Fruit);
			Assert.InRange (l.position.x, -2.5f, 2.5f);
			Assert.Equal ((3f, -2f), (l.position.y, l.position.z));
			Assert.Equal (default, l.velocity);
		});
	}

	[Fact]
	public void BonusBananaEveryFiveSecondsAfterTheFirstFive ()
	{
		Scene scene = new Scene ();
		scene.Run (4.9f);
		Assert.DoesNotContain (scene.launches, l => Bananas.Contains (l.name));
		scene.Run (10.2f);
		var bananas = scene.launches.Where (l => Bananas.Contains (l.name)).ToList ();
		Assert.Equal (3, bananas.Count);
		for (int i = 0; i < 3; i++) {
			Assert.InRange (bananas [i].time, 5 * (i + 1), 5 * (i + 1) + 0.1f);
			Assert.True (bananas [i].velocity.y > 0);
		}
	}

	[Fact]
	public void PauseLaunchesNothingAndHoldsTheTimer ()
	{
		Scene scene = new Scene (pause: true);
		scene.Run (10);
		Assert.Empty (scene.launches);
		// The timer must hold at its starting value of 3.
		Assert.Equal (3, scene.dispenser.timer);
	}

	[Fact]
	public void FallenBodiesGoBackToTheirPoolAndAreReused ()
	{
		Scene scene = new Scene ();
		scene.Run (30);
		// Scene fires the trigger once a falling body drops below the dispenser, so any body still
		// out is expected to be at or above 0.
		Assert.All (scene.pool.spawned, body => Assert.True (body.position.y >= 0));
		// A body launched more than once was sent back to the pool and then spawned again.
		var reused = scene.launches.GroupBy (l => l.body).Where (g => g.Count () > 1).Select (g => g.First ().name).ToList ();
		Assert.Contains ("bomb", reused);
		Assert.Contains (reused, name => Fruit.Contains (name));
	}

	[Fact]
	public void SpawnCallsTakeTheirOwnPrefabFromThePool ()
	{
		FruitDispenser_Arcade d = new Scene ().dispenser;
		var prefabs = new (Func<GameObject> spawn, string prefab)[] {
			(d.SpawnAppleGreen, "Apple_Green"), (d.SpawnAppleRed, "Apple_Red"), (d.SpawnAvocadoBlack, "Avocado_Black"),
			(d.SpawnAvocadoGray, "Avocado_Gray"), (d.SpawnBanana, "Banana"), (d.SpawnBananaBlue, "BananaBlue"),
			(d.SpawnBananaGreen, "BananaGreen"), (d.SpawnBananaRed, "BananaRed"), (d.SpawnBananaBright, "Banana_Bright"),
			(d.SpawnGrapefruitRed, "Grapefruit_Red"), (d.SpawnGrapefruitYellow, "Grapefruit_Yellow"), (d.SpawnKiwi, "Kiwi"),
			(d.SpawnKiwiBright, "Kiwi_Bright"), (d.SpawnLemon, "Lemon"), (d.SpawnOrange, "Orange"),
			(d.SpawnOrangeBright, "Orange_Bright"), (d.SpawnPear, "Pear"), (d.SpawnPineapple, "Pineapple"),
			(d.SpawnStrawberry, "Strawberry"), (d.SpawnTomato, "Tomato"), (d.SpawnWatermelon, "Watermelon") };
		foreach (var (spawn, prefab) in prefabs) {
			GameObject obj = spawn ();
			Assert.Equal (prefab, obj.name);
			d.fruitReback (obj);
			Assert.False (obj.activeSelf);
			// The pool hands back a despawned instance of the same prefab before making a new one,
			// so the same object returns.
			Assert.Same (obj, spawn ());
		}
	}
}
