/*
 * Tracks progress through a sequence of daily challenges, each made of TotalParts collectable
 * parts, and keeps ChallengeId and PartNumber in PlayerPrefs across sessions. Awake loads the
 * saved state and then LoadChallenge points CollectableMaterial at the texture cell for the next
 * part. Gameplay asks GetCollectable for the part prefab, and CollectElement records a pickup,
 * briefly shows the HUD preview and gives the prize once all parts are in. One 1/16 atlas square
 * per challenge is split into four quarter cells, which both the material and the preview textures
 * sample.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyChallenge : SingletonBehaviour<DailyChallenge> {
 
	public int ChallengeId;

	public int PartNumber;

    public bool IsChallengeFinished;
    public bool ChallangeDone;

    public GameObject MeshPrefab;

	public static int MaxChallengeId = 6;

	public static int TotalParts = 4;

	public Material[] MaterialPool;

	public UITexture[] PreviewTexture;

	public GameObject DailyInfo;

	public static int ChanalngeLength = 8;
    public static float texturePartOffset = 0.0625f;
	public static float texturePictureOffset = 0.125f;

	public Material CollectableMaterial;

	private Object[] objects;

	private bool[] ElementsCollected;

	private List<Renderer> DisplayObjects;

	private int textureSize;
	private int _activeaPartNumber;
	private GameObject _activePart;
	private Rect _uvStartRect;

	// Use this for initialization
	void Awake() {
		
		DisplayObjects = new List<Renderer>();

		// Both offsets are recomputed here from ChanalngeLength, so with 8 they become 1/16 =
		// 0.0625 and 1/8 = 0.125, overriding whatever the static initialisers held.
		textureSize = ChanalngeLength * 2;
		texturePartOffset = 1.0f / textureSize;

		texturePictureOffset = 1.0f / ChanalngeLength;

		_uvStartRect = new Rect(0.3535f, 0, 1 / 16f, 1 / 16f);
		DailyInfo.SetActive(false);
		// Load must run before LoadChallenge, which reads the loaded ChallengeId and PartNumber to
		// pick the material's cell.
		Load();
		LoadChallenge();
	}

	void Start() {
	}

	public void ShowDisplayElements() {
		UpdateHudInfo(); 
		DailyInfo.SetActive(true);
		// DailyInfo stays visible for two seconds; calling again before then queues another hide.
		Invoke("HideDisplayElements" ,2.0f);
	}

	public void HideDisplayElements() {
		print("Hide");
		DailyInfo.SetActive(false);
	}

	public void LoadChallenge() {
		

		// Ids run 0 to MaxChallengeId, so only an id past it means every challenge is done.
		IsChallengeFinished = ChallengeId > MaxChallengeId;

		ResetMaterial();
	}

	void ResetMaterial() {
		SetCollectableMaterial();

	}

	public GameObject GetCollectable() {
		
		// A null result means no challenge part should be spawned.
		if (IsChallengeFinished || ChallangeDone)
			return null;
		
		GameObject part = WorldManager.Instance.PowerUpManager.PrefabChallange;
		
		_activePart = part;
		_activeaPartNumber = PartNumber;
		
		return part;
	}

	void  SetCollectableMaterial() {
		var uvRect = _uvStartRect;
		// Part %2 picks the left or right half-cell and part/2 the lower or upper row, stacked
		// above ChallengeId full cells; for ChallengeId 2, PartNumber 3: x = 0.3535 + 0.03125 =
		// 0.38475, y = 0.125 + 0.03125 = 0.15625, size 0.03125 square.
		uvRect.x = uvRect.x + PartNumber%2 * uvRect.width * 0.5f;
		uvRect.width /= 2;
		uvRect.y = ChallengeId * uvRect.height + PartNumber/2 * (uvRect.height / 2);
		uvRect.height /= 2;
		CollectableMaterial.mainTextureOffset = new Vector2(uvRect.x, uvRect.y);
		CollectableMaterial.mainTextureScale = new Vector2(uvRect.width, uvRect.height);
	}

	public static void  CollectElement(Transform element, bool inPlace = false) {
        // The element must carry a Collectable component with a displayObject; everything here
        // acts on the singleton instance, not on a passed object.
        SingletonBehaviour<DailyChallenge>.Instance.DisplayObjects.Add(element.GetComponent<Collectable>().displayObject.renderer);
		// PartNumber is advanced before the HUD refresh so the preview already shows the new part.
		SingletonBehaviour<DailyChallenge>.Instance.PartNumber++;

        SingletonBehaviour<DailyChallenge>.Instance.ShowDisplayElements();
		SingletonBehaviour<DailyChallenge>.Instance._activePart = null;
		if (TotalParts == SingletonBehaviour<DailyChallenge>.Instance.PartNumber) {
			SingletonBehaviour<DailyChallenge>.Instance.ChallangeDone = true;
			SingletonBehaviour<NGuiHud>.Instance.WriteInfo("Challange Complete");
			
			SingletonBehaviour<MenuDailyChallange>.Instance.GivePrize();
			
			MenuDailyChallange.AddChallangeCoins = true;
        }
		
		// Moves the material to the next part's cell; runs whether or not the challenge just
		// finished.
		SingletonBehaviour<DailyChallenge>.Instance.SetCollectableMaterial();
	}

	public void GoToNextChallange() {
		SingletonBehaviour<DailyChallenge>.Instance.PartNumber = 0;
		SingletonBehaviour<DailyChallenge>.Instance.ChallengeId++;
		// Wraps after id 6, so the id never passes MaxChallengeId here and IsChallengeFinished
		// stays false.
		if (SingletonBehaviour<DailyChallenge>.Instance.ChallengeId > 6)
			SingletonBehaviour<DailyChallenge>.Instance.ChallengeId = 0;
		SingletonBehaviour<DailyChallenge>.Instance.LoadChallenge();
		ChallangeDone = false;
	}

	public void Save() {
		PlayerPrefs.SetInt("ChallangeId", ChallengeId);
		PlayerPrefs.SetInt("ChallangePartNumber", PartNumber);
		
		PlayerPrefs.Save();
	}

	public void Load() {
		
		ChallengeId = PlayerPrefs.GetInt("ChallangeId");
		PartNumber = PlayerPrefs.GetInt("ChallangePartNumber");
		ChallangeDone = false;
		// A challenge saved with all parts collected is restored as done, so GetCollectable
		// returns null until GoToNextChallange.
		if (PartNumber == TotalParts)
			ChallangeDone = true;
	}

	public void UpdateHudInfo() {
		
		for(int i = 0; i < TotalParts; i++) {
			// Collected slots show their own quarter cell; the rest show a full cell in the row
			// just above the last challenge, at y = 7 × 0.0625 = 0.4375. PreviewTexture needs at
			// least TotalParts entries.
			if (i < PartNumber) {
				var uvRectActive = _uvStartRect;
				uvRectActive.x = uvRectActive.x + i%2 * uvRectActive.width * 0.5f;
				uvRectActive.width /= 2;
				uvRectActive.y = ChallengeId * uvRectActive.height + i/2 * (uvRectActive.height / 2);
				uvRectActive.height /= 2;
				PreviewTexture[i].uvRect = uvRectActive;
			}
			else {
				var uvRectNonActive = _uvStartRect;
				uvRectNonActive.y = (MaxChallengeId + 1) * uvRectNonActive.height;
				PreviewTexture[i].uvRect = uvRectNonActive;
			}
				
		}
			
	}

	public void Reset() {
		ChallengeId = 0;
		PartNumber = 0;
		// Saving before loading makes the stored prefs and the fields agree, and clears
		// ChallangeDone.
		Save();
		Load();
		LoadChallenge();
	}

	void OnDestroy() {
		Save();
	}

}
