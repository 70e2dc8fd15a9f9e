using UnityEngine;
using System;
using System.Collections;
using Engine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Pairs a source position with a target position; no member of this file reads or writes it.
/// </summary>
public class SwappedIndex 
{
	public int Source;
	public int Target;
}

public class StickySwappedIndex 
{
	public int Source;
	public Engine.Symbol SwappedSymbol;
}

/// <summary>
/// Scene entry for machine loading: animates the bar to half, sets the theme, frees the previous
/// bundle, then loads locally or by download and builds the machine.
/// </summary>
public class SlotLoader : MonoBehaviour 
{
	public tk2dUIProgressBar Progress;
	public Camera LoadCam;
	
	public static AssetBundleLoader LatestLoader;
	public static string LatestMachine;
	
	public ScreenBehavior DoubleOrNothingPrefab;
	public GameObject ReelPrefab;
	public HelpDialog HelpPrefab;
	
	private IEnumerator Start()
	{
		StatsManager.Instance.QuickEvent("MachineLoad_Started");
		
		//Ensure proper uru depth sorting
		LoadCam.transparencySortMode = TransparencySortMode.Orthographic;
		
		LoadTarget target = FindObjectOfType(typeof(LoadTarget)) as LoadTarget;
		
		// The lobby loads at the end of this frame and destroys this loader, which stops the
		// coroutine at the tween below, before target is read.
		if (target == null)
		{
			StatsManager.Instance.QuickEvent("MachineLoad_CouldNotFindTarget");
			
			Application.LoadLevel("LobbyLoader");
		}
		
		Progress.Value = 0.0f;
		
		//select loading screens
		AdManager.Instance.TriggerAdHook("slot_machine_load");
		
		yield return HOTween.To(Progress, 0.5f, new TweenParms()
            .Prop("Value", 0.5f)).WaitForCompletion();

		// Only ChineseGarden gets the FarEast theme; every other machine name falls back to Mayan.
		if (target.MachineName == "ChineseGarden")
		{
			UserManager.Instance.CurrentTheme = "FarEast";
		}
		else
		{
			UserManager.Instance.CurrentTheme = "Mayan";
		}
		
		LatestMachine = target.MachineName;
		
		StatsManager.Instance.FTUEMilestone("ftue_load_"+target.MachineName);
		
		// The bundle kept from the last remote load is unloaded with false, so objects already
		// loaded from it stay alive while the bundle itself is freed.
		if (LatestLoader != null)
		{
			LatestLoader.Cleanup();
			LatestLoader = null;
		}
		
		if (target.LoadType == "Local")
		{
			StartCoroutine(End((GameObject)Resources.Load ("Machines/"+target.MachineName+"/"+target.MachineName+"Machine")));
		}
		else
		{
			StartCoroutine(Download(target));
		}
		
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Lobby1");
        }
    }
	/// <summary>
	/// Finishes the bar to 1, removes the load target and this loader, then instantiates the
	/// machine and hands it the shared prefabs.
	/// </summary>
	private IEnumerator End(GameObject instantiateTarget)
	{
		StatsManager.Instance.QuickEvent("MachineLoad_Completing");
		
		// Kills any running tween on the bar first so the one started in Start cannot fight this
		// one for Value.
		HOTween.Kill(Progress);
		
		yield return StartCoroutine(HOTween.To (Progress, 0.5f, new TweenParms()
            .Prop("Value", 1)).WaitForCompletion());
		
		//Find loading object and destroy it
		LoadTarget target = FindObjectOfType(typeof(LoadTarget)) as LoadTarget;
		Destroy(target.gameObject);
		
		//Destroy ourselves
		Destroy(gameObject);
		
		//Instantiate
		GameLogic logic = (Instantiate(instantiateTarget) as GameObject).GetComponentInChildren<GameLogic>();
		
		//Set the double or nothing prefab
		logic.DoubleOrNothingPrefab = DoubleOrNothingPrefab;
		
		//Set Help System
		HelpDialog help = Instantiate(HelpPrefab) as HelpDialog;
		logic.HelpDialog = help;
		
		//Set Reel
		logic.ReelPrefab = ReelPrefab;
		
		StatsManager.Instance.QuickEvent("MachineLoad_Instantiated");
	}
	
	/// <summary>
	/// Remote path: the machine must appear in the user's last bundle config, and the loader
	/// fetches the asset named MachineName plus "Machine".
	/// </summary>
	private IEnumerator Download(LoadTarget target)
	{
		AssetBundleLoader loader = new AssetBundleLoader();
		
		//We need a live version target
		BundleDescription bundle = UserManager.Instance.User.LastBundleConfig.GetBundle(target.MachineName);
		
		Debug.Log("Downloading: "+target.MachineName);
		
		//Error out and return to lobby
		if (bundle == null)
		{
			Application.LoadLevel("Lobby1");
			// The lobby loads at the end of this frame and destroys this loader, so the coroutine
			// does not resume to read bundle.
			yield return null;
		}
		string platformFolder = "Android/";

		yield return StartCoroutine(loader.LoadBundle(bundle.GetURL(platformFolder, PlatformConstants.GAME_VERSION + "/"), bundle.Version, target.MachineName+"Machine", "Assets/ExternalBundles/"+target.MachineName+ ".prefab"));
		
		if (loader.Machine != null)
		{
			StartCoroutine(End((GameObject)loader.Machine));
		}
		else
		{
			Application.LoadLevel("LobbyLoader");
		}
	}
}
