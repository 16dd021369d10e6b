// Stand-in for the scene pieces of the extras: the loading tips, the remote log console, the effect prefabs' particle timers
// and the Facebook SDK's example scene.
using UnityEngine;

public static partial class Scenes
{
	//============================================================================
	// Loading tips (tip_script): a label with its FSM, whose "wait" the script sets before each "next";
	// at its end the next tip
	//============================================================================
	public static tip_script LoadingTip(GameObject parent, string type)
	{
		GameObject label = Obj("label_tip", parent);
		label.AddComponent<UILabel>();
		Step(Fsm(label), "next", "wait", "ShowTip");
		tip_script tip = label.AddComponent<tip_script>();
		tip.Tip_Type = type;
		return tip;
	}

	//============================================================================
	// The remote log console of the first scene (release build: it only says so)
	//============================================================================
	static void RemoteConsole()
	{
		Obj("ConsoleProRemoteServer").AddComponent<FlyingWormConsole3.ConsoleProRemoteServer>();
	}

	// The one-shot effects effectControl instantiates go away after their time; the pooled
	// harvest dust only hides, to be shown again by the next harvest.
	public static void EffectTimers(effectControl effects)
	{
		ParticleTimer(effects.Fx_IconCoin, true);
		ParticleTimer(effects.Fx_IconStar, true);
		ParticleTimer(effects.Fx_SprinklerRain, true);
		ParticleTimer(effects.Fx_HarvestDust, false);
	}

	static void ParticleTimer(GameObject fx, bool destroy)
	{
		if (fx == null || fx.GetComponent<Fx_ParticleManager>() != null) return;
		fx.AddComponent<Fx_ParticleManager>().isDestroy = destroy;
	}

	//============================================================================
	// The Facebook SDK's example scene (Player option --example): its main menu and the project's three menus
	//============================================================================
	static void FacebookExample()
	{
		GameObject example = Obj("FacebookExample");
		Child<Facebook.Unity.Example.MainMenu>(example, "MainMenu");
		foreach (string menu in new[] { "AccessTokenMenu", "AppEvents", "AppLinks" })
			Obj(menu, example).AddComponent(typeof(msystem).Assembly.GetType("Facebook.Unity.Example." + menu));
	}
}
