/*
 * Keeps the player's save (PlayerData) in step between PlayerPrefs and PlayFab user data, both
 * stored under the same key. On application awake, load first initialises the game-data manager
 * and then reads the local save. If the network is reachable, it logs in either with stored email
 * credentials or with a device identity, and the login callback then uploads the local save or
 * downloads the remote one. Saves are JSON compressed to a string, but a value starting with '{'
 * is read as plain JSON. m_dataLoaded gates autosave and save. It becomes true when loading ends
 * by any of several routes: offline start, successful upload, adopting remote data, a conflict
 * choice, or a PlayFab error.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using PlayFab;

public class DataController : Controller {
	//PlayFab
	public const string TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";
	
	//Delay between autosave
	protected const float SAVE_DELAY = 10f; 
	/// <summary>
	/// Seconds since the last autosave; Update resets it to zero each time it reaches SAVE_DELAY.
	/// </summary>
	protected float m_saveTimer;

	//Playerdata
	protected const string player_data_file = "player-data-v0.66.7";

	/// <summary>
	/// When set, openLocalSave ignores any existing local save and writes a fresh PlayerData over
	/// it.
	/// </summary>
	public bool m_resetData;
	public bool m_unlockAll;

	public string m_saveFile;
	public string m_log;

	//PlayerDataSave
	public PlayerData playerData;

	[HideInInspector]
	public bool m_dataLoaded;

	private GenericPopupChoice m_popup;

	public event Action LoginSuccessful = delegate {};
	public event Action LoadComplete = delegate {};
	public event Action<PlayFabError> Error = delegate {};

	public override void onApplicationAwake() {
		// A non-empty m_saveFile is decompressed in place and logged as a warning.
		if (!string.IsNullOrEmpty(m_saveFile)) {
			m_saveFile = Assets.SimpleZip.Zip.Decompress (m_saveFile);
			Debug.LogWarning (m_saveFile);
		}
		// Cleared before load, so Update and save do nothing until one of the load routes sets it
		// again.
		m_dataLoaded = false;


		load ();
	}

	private void Update() {
		if(m_dataLoaded == false)
			return;
		
		// AUTOSAVE
		m_saveTimer += Time.deltaTime;
		// With SAVE_DELAY at 10, save is attempted about every 10 seconds of frame time. save
		// itself may still skip, depending on game state.
		if(m_saveTimer >= SAVE_DELAY) {
			m_saveTimer = 0f;
			save();
		}
	}

	public void load() {
		// Make sure we have convert game data first
		if (GameDataEditor.GDEDataManager.Init("gde_data", false) == false) {
			Log("Could not load game data correctly!");
			return;
		}

		// Open Local playerPrefs first
		openLocalSave();

		// Load Online data from playFab
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			// Email login runs only when email, password and PlayFab id are all stored; otherwise
			// a device-based login runs.
			if( IsCloudSaveSetup() ){
				LoginSolvavanAccount();
			}else{
				LoginWithDeviceID();
			}
		} else {
			// Offline start: the local save is final and autosave may begin.
			m_dataLoaded = true;
		}
	}

	public bool IsCloudSaveSetup(){
		return !string.IsNullOrEmpty(playerData.solvavanAccountData.email) && !string.IsNullOrEmpty(playerData.solvavanAccountData.password) && !string.IsNullOrEmpty(playerData.solvavanAccountData.playFabId);
	}

	private void openLocalSave() {
		string localData = PlayerPrefs.GetString(player_data_file, string.Empty);
		// A missing or empty key, or the reset flag, both lead to a brand-new save. It is written
		// back at once so the key exists on the next launch.
		if (string.IsNullOrEmpty(localData) || m_resetData) {
			// Start with a new save file
			playerData = new PlayerData();
			// A zero timestamp keeps this fresh save from counting as newer than a remote copy in
			// loadPlayFabData's comparison.
			playerData.timestamp = 0;

			// Save Local Data
			localData = Assets.SimpleZip.Zip.CompressToString(JsonUtility.ToJson(playerData));
			PlayerPrefs.SetString(player_data_file, localData);
		}
		else {
			// Just open the local save file
			if (localData.StartsWith ("{", StringComparison.Ordinal) == false) {
				localData = Assets.SimpleZip.Zip.Decompress (localData);
			}

			playerData = JsonUtility.FromJson<PlayerData>(localData);
		}
		playerData.initialize ();
	}

	public void save() {
		if(playerData == null)
			return;
		
		if(m_stateController == null)
			return;

		// Saving is skipped during GAME_UPDATE or BOOT and until loading has finished. The last
		// check keeps default data from overwriting the stored save before login resolves.
		if (m_stateController.currentState == StateDefinition.GAME_UPDATE) {
			return;
		}

		if(m_stateController.currentState == StateDefinition.BOOT)
			return;
		
		if (m_dataLoaded == false)
			return;
		
		Log ("Saving User Data");

		// UTC ticks; loadPlayFabData compares this value with the remote copy's to decide which
		// save is newer.
		playerData.timestamp = System.DateTime.UtcNow.Ticks;
		// Records whether this save was made offline. A true flag later sends loadPlayFabData to
		// the conflict screen regardless of timestamps.
		playerData.solvavanAccountData.offlineProgress = Application.internetReachability == NetworkReachability.NotReachable;

		// Save Locally first
		string playerDataAsJson = Assets.SimpleZip.Zip.CompressToString(JsonUtility.ToJson(playerData));
		PlayerPrefs.SetString(player_data_file, playerDataAsJson);
		PlayerPrefs.Save();

		// SavePlayer Data to playfab
		if(PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable) {
			saveToPlayfab();
		} else {
			m_dataLoaded = true;
		}

		
		// reconnect to internet? SOLVAVAN
		if(IsCloudSaveSetup() && !PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable)
			LoginSolvavanAccount();
	}

	/// <summary>
	/// Logs in with a platform-specific device id, storing that id in playerData the first time.
	/// CreateAccount is read from the stored id before it is filled in, so only the first login on
	/// a device asks to create an account.
	/// </summary>
	public void LoginWithDeviceID() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			var LoginRequest = new LoginWithIOSDeviceIDRequest {
				CreateAccount = string.IsNullOrEmpty( playerData.solvavanAccountData.iosDeviceId ),
				DeviceModel = SystemInfo.deviceModel,
				OS = SystemInfo.operatingSystem,
				TitleId = DataController.TITLE_ID,
				InfoRequestParameters = new GetPlayerCombinedInfoRequestParams {
					GetUserData = true
				}
			};

			// CreateAccount was already computed above from the empty id; from now on the stored
			// id is reused.
			if( string.IsNullOrEmpty( playerData.solvavanAccountData.iosDeviceId ) ){
				playerData.solvavanAccountData.iosDeviceId = SystemInfo.deviceUniqueIdentifier;
			}
			LoginRequest.DeviceId = playerData.solvavanAccountData.iosDeviceId;

			PlayFabClientAPI.LoginWithIOSDeviceID(LoginRequest, OnLoggedInSuccessful, OnLoggedInFailed);
		} else {
			
			if(Application.platform == RuntimePlatform.Android) {
				var LoginRequest = new LoginWithAndroidDeviceIDRequest {
					CreateAccount = string.IsNullOrEmpty( playerData.solvavanAccountData.androidDeviceId ),
					AndroidDevice = SystemInfo.deviceModel,
					OS = SystemInfo.operatingSystem,
					TitleId = DataController.TITLE_ID,
					InfoRequestParameters = new GetPlayerCombinedInfoRequestParams {
						GetUserData = true
					}
				};
		 
				if( string.IsNullOrEmpty( playerData.solvavanAccountData.androidDeviceId ) ){
					playerData.solvavanAccountData.androidDeviceId = getAndroidDeviceId();
				}
				LoginRequest.AndroidDeviceId = playerData.solvavanAccountData.androidDeviceId;
				
				PlayFabClientAPI.LoginWithAndroidDeviceID(LoginRequest, OnLoggedInSuccessful, OnLoggedInFailed);
				
			}else{
					// On other platforms the custom id comes from a PlayerPrefs counter that rises
					// with every call, e.g. "customId_0" and then "customId_1".
					var loginRequest = new LoginWithCustomIDRequest {
						CreateAccount = !playerData.solvavanAccountData.deviceIdRegistered,
					};
					int val = PlayerPrefs.GetInt("requestTimes",0);
					loginRequest.CustomId = "customId_" + val.ToString();
					PlayerPrefs.SetInt("requestTimes",val+1);
					PlayerPrefs.Save();
					loginRequest.TitleId = DataController.TITLE_ID;
					
					loginRequest.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams {
								GetUserData = true
					};
					PlayFabClientAPI.LoginWithCustomID(loginRequest, OnLoggedInSuccessful, OnLoggedInFailed);
			}
			
		}
	}

	public void LoginSolvavanAccount() {
		Log ("LOGGING ON USING THE SOLVAVAN ACCOUNT:" + playerData.solvavanAccountData.email);
		var loginRequest = new LoginWithEmailAddressRequest();
		loginRequest.Email = playerData.solvavanAccountData.email;
		loginRequest.Password = playerData.solvavanAccountData.password;
		loginRequest.TitleId = DataController.TITLE_ID;
		// Account info is also requested so loadPlayFabData can copy the username from the login
		// result.
		loginRequest.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams ();
		loginRequest.InfoRequestParameters.GetUserData = true;
		loginRequest.InfoRequestParameters.GetUserAccountInfo = true;
		PlayFabClientAPI.LoginWithEmailAddress(loginRequest, OnLoggedInSuccessful, OnLoggedInFailed);
	}

	/// <summary>
	/// Stores the new account's username and PlayFab id, then uploads the current save under that
	/// account.
	/// </summary>
	public void CreatedAccount(RegisterPlayFabUserResult p_result){
		Log("Account successfully created", false);
		playerData.solvavanAccountData.username = p_result.Username;
		playerData.solvavanAccountData.playFabId = p_result.PlayFabId;
		saveToPlayfab();
	}

	private void OnLoggedInSuccessful(LoginResult result) {
		LoginSuccessful.Invoke();

		// New accounts, and logins whose payload lacks the save key, upload the local save. Only
		// an existing remote save is downloaded and compared.
		if(result.NewlyCreated || result.InfoResultPayload == null || result.InfoResultPayload.UserData == null || !result.InfoResultPayload.UserData.ContainsKey( player_data_file )) {
			// INFO: this might be the first time the player has logged in using this devicee
			saveToPlayfab();
		}else{
			loadPlayFabData(result);
		}
	}

	private void OnLoggedInFailed(PlayFabError error) {
		Log ("LOGIN FAILED");
		// Errors go through OnPlayfabError, which also ends loading, so the game continues on the
		// local save.
		OnPlayfabError (error);
	}

	/// <summary>
	/// Writes the whole save, compressed, as private user data under the same key PlayerPrefs uses.
	/// On success, OnPlayfabSavedData marks loading done.
	/// </summary>
	public void saveToPlayfab() {
		var request = new UpdateUserDataRequest();

		string playerDataAsJson = JsonUtility.ToJson(playerData);
		playerDataAsJson = Assets.SimpleZip.Zip.CompressToString (playerDataAsJson);
		request.Data = new Dictionary<string, string>() {
			{player_data_file, playerDataAsJson}
		};
		request.Permission = UserDataPermission.Private;

		PlayFabClientAPI.UpdateUserData(request, OnPlayfabSavedData, OnPlayfabError);
	}

	private void OnPlayfabSavedData(UpdateUserDataResult p_result) {
		m_dataLoaded = true;
	}

	/// <summary>
	/// Decides between the local playerData and the save carried in the login result. Loading ends
	/// here only when the remote copy is adopted.
	/// </summary>
	private void loadPlayFabData(LoginResult result) {
		bool saveData = false;
		Dictionary<string, UserDataRecord> _data = result.InfoResultPayload.UserData;
		if(_data == null) {
			Debug.Log("Data for {0} is null!");
		}

		if(_data.ContainsKey(player_data_file)) {
			UserDataRecord p = _data [player_data_file];
			string loadedData = p.Value;
			if (loadedData.StartsWith ("{", StringComparison.Ordinal) == false) {
				loadedData = Assets.SimpleZip.Zip.Decompress (loadedData);
			}
			PlayerData loadedPlayerData = JsonUtility.FromJson<PlayerData>(loadedData);

			Debug.LogFormat("offline timestamp: {0}, online timestamp: {1}", new DateTime(playerData.timestamp).ToString("F"), new DateTime(loadedPlayerData.timestamp).ToString("F"));

			// MAKE SURE LATEST DATA IS USED
			if( playerData.solvavanAccountData.offlineProgress || (playerData.timestamp > loadedPlayerData.timestamp) ){
				saveData = false;

				//populate new data values
				if(result != null){
					// The remote candidate gets this session's PlayFab id and username, so it is
					// complete if the player picks it.
					loadedPlayerData.solvavanAccountData.playFabId = result.PlayFabId;

					if(result.InfoResultPayload.AccountInfo != null){
						loadedPlayerData.solvavanAccountData.username = result.InfoResultPayload.AccountInfo.Username;
					}
				}

				// SHOW CONFLICTING DATA POPUP HERE
				SolvavanConflictingAccountScreen popup = m_viewController.open<SolvavanConflictingAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_CONFLICT);
				popup.setAccounts(new List<PlayerData>(){playerData,loadedPlayerData});
				popup.LoadedSolvavanAccount += OnLoadedFromConflict;
				
			}else{
				// The remote copy replaces the local data. saveData then raises LoadComplete and
				// runs a save that writes it to PlayerPrefs and uploads it.
				playerData = loadedPlayerData;
				playerData.initialize ();
				
				playerData.solvavanAccountData.playFabId = result.PlayFabId;
				if(result.InfoResultPayload.AccountInfo != null){
					playerData.solvavanAccountData.username = result.InfoResultPayload.AccountInfo.Username;
				}
				saveData = true;
				
			}

		}

		if(saveData){
			m_dataLoaded = true;
			LoadComplete.Invoke ();
			save();
		}
	}
	
	/// <summary>
	/// Receives whichever save the player picked, finishes loading the same way as the non-conflict
	/// path, then closes the conflict screen.
	/// </summary>
	private void OnLoadedFromConflict(PlayerData p_playerData){
		playerData = p_playerData;
		playerData.initialize ();
		
		m_dataLoaded = true;
		LoadComplete.Invoke ();
		save();
		
		m_viewController.close(ViewDefinition.VALROVEL_ACCOUNT_CONFLICT);
	}

	/// <summary>
	/// Any PlayFab error still marks data as loaded so the game runs on the local save; listeners
	/// get the error through the Error event.
	/// </summary>
	private void OnPlayfabError(PlayFabError p_error) {
		Log ( p_error.GenerateErrorReport(), true );
		m_dataLoaded = true;
		Error.Invoke (p_error);
	}

	/// <summary>
	/// Keeps the latest message in m_log and writes it as a warning.
	/// </summary>
	private void Log(string p_log, bool p_error = false)
	{
		m_log = p_log;
		
		Debug.LogWarningFormat(m_log);
	}

	/// <summary>
	/// Reads the Android secure-settings id through the Java bridge, passing the current activity's
	/// content resolver to Settings.Secure.getString with the "android_id" key.
	/// </summary>
	private string getAndroidDeviceId(){
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
		
		AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
		
		AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
		
		return secureClass.CallStatic<String> ("getString",new object[]{contentResolver,"android_id"});
	}
}
