using UnityEngine;

/// <summary>
/// The prefabs the match scenes hand to their scripts: characters, bombs, boxes and power-ups.
/// Colliders fit a 1-unit grid: characters' capsules cover y 0.5, where the navigation nodes,
/// power-ups and marked points have their triggers.
/// </summary>
public static class Prefabs
{
	public static GameObject Bomb()
	{
		GameObject bomb = Build.Prefab("bomb", Tags.bomb);
		bomb.Add<BombScript>().explosionClip = Build.Clip("explosion");
		bomb.Add<BombSkins>();
		bomb.Sphere(0.3f);
		bomb.Mesh("bomb/standart");
		bomb.Mesh("bomb/pumpkin").gameObject.SetActive(false);
		bomb.Mesh("bomb/dynamit").gameObject.SetActive(false);
		return bomb;
	}

	/// <summary>A character: root-motion Animator, Rigidbody, capsule and a "body" to skin.</summary>
	public static GameObject Dude(string name, string tag, bool asset, Vector3 position = default(Vector3))
	{
		GameObject dude = asset ? Build.Prefab(name, tag) : Build.Go(name, tag, position);
		dude.Animator(true);
		dude.Add<Rigidbody>();
		CapsuleCollider capsule = dude.Add<CapsuleCollider>();
		capsule.center = new Vector3(0f, 0.5f, 0f);
		capsule.radius = 0.3f;
		capsule.height = 1f;
		dude.Add<AudioSource>().clip = Build.Clip("footsteps");
		dude.Mesh("body");
		return dude;
	}

	/// <summary>A player (tag Player or NetworkPlayer); movement and bomb laying start switched off.</summary>
	public static GameObject Player(string name, string tag, bool asset, GameObject bomb, Vector3 position = default(Vector3))
	{
		GameObject dude = Dude(name, tag, asset, position);
		dude.Mesh("standart_helmet");
		dude.Mesh("cylinder").gameObject.SetActive(false);
		dude.Add<PlayerMovement>().enabled = false;
		PlayerAction action = dude.Add<PlayerAction>();
		action.enabled = false;
		action.slots = 1;
		action.range = 1;
		action.time = 3f;
		action.pickingUpSound = Build.Clip("picking_up");
		PlayerHealthScript health = dude.Add<PlayerHealthScript>();
		health.hitClip = Build.Clip("hit");
		health.fallClip = Build.Clip("fall");
		dude.Add<BombPoolerScript>().pooledObject = bomb;
		dude.Add<DudeSkins>();
		return dude;
	}

	public static GameObject Bot(GameObject bomb)
	{
		GameObject bot = Dude("bot", "Bot", true);
		bot.Add<BotAgent>().enabled = false;
		bot.Add<NaviAgent>().enabled = false;
		bot.Add<EnviAgent>().updateRate = 0.5f;
		BotHealth health = bot.Add<BotHealth>();
		health.hitClip = Build.Clip("hit");
		health.fallClip = Build.Clip("fall");
		bot.Add<BombPoolerScript>().pooledObject = bomb;
		return bot;
	}

	public static GameObject Zombie()
	{
		GameObject zombie = Dude("zombie", "Zombie", true);
		zombie.Add<NaviAgent>().moveSpeed = 2f;
		zombie.Add<ZombieEnviAgent>().updateRate = 0.5f;
		zombie.Add<ZombiAgent>();
		ZombiHealth health = zombie.Add<ZombiHealth>();
		health.hitClip = Build.Clip("hit");
		health.fallClip = Build.Clip("fall");
		zombie.Add<ZombieSoundFx>().zombieAudioClips = new[] { Build.Clip("zombie_0"), Build.Clip("zombie_1") };
		return zombie;
	}

	/// <summary>A wall ("UndestructibleBox") or a box that blasts drop a power-up from ("DestructibleBox").</summary>
	public static GameObject Box(bool destructible)
	{
		GameObject box = Build.Prefab(destructible ? "box" : "wall", destructible ? "DestructibleBox" : "UndestructibleBox");
		box.Box(1f);
		if (destructible) box.Add<BoxScript>();
		return box;
	}

	public static GameObject PowerUp(PowerUps type)
	{
		GameObject item = Build.Prefab("power_up_" + type, "PowerUp");
		item.Add<PowerUp>().type = type;
		item.Sphere(0.3f);
		return item;
	}

	/// <summary>The power-up pools on the GameController; the four chances add up to 1.</summary>
	public static void PowerUpPooler(GameObject controller)
	{
		PowerUpPoolerScript pooler = controller.Add<PowerUpPoolerScript>();
		pooler.slotPref = PowerUp(PowerUps.extra_slot);
		pooler.rangePref = PowerUp(PowerUps.range);
		pooler.speedPref = PowerUp(PowerUps.speed);
		pooler.timePref = PowerUp(PowerUps.time);
		pooler.slotProb = pooler.rangeProb = pooler.speedProb = pooler.timeProb = 0.25f;
	}

	/// <summary>The overlay MobileDebug loads by path.</summary>
	public static void MobileDebug()
	{
		GameObject overlay = Build.Prefab("mobile_debug");
		overlay.Add<MobileDebug>();
		overlay.Child("text").Add<TextMesh>();
		Resources.Register("MobileDebug/mobile_debug", overlay);
	}
}
