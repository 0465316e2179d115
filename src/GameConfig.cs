/*
 * Holds the player's settings in one static Config instance and persists it as config.xml under
 * Application.persistentDataPath through XmlSerializer. Load reads that file, or fills in defaults
 * from the current screen and post-processing state and writes them back when the file cannot be
 * read or holds no usable resolution. ApplyConfig loads on first use, then pushes the values to
 * the screen, post-processing, reflections, screen shake, sound, stick layout, dialogue language
 * and vsync. The setters change one field and, except SetLanguage, save at once; the didLoad flag
 * drives lazy loading and which resolution the screen getters report.
 */
using UnityEngine;
using InControl;
using UnityEngine.Rendering.PostProcessing;
using System.Xml.Serialization;
using System.IO;
using System;
using MinoVio.Core;
using RewiredConsts;
using Rewired;

public class GameConfig
{
	/// <summary>
	/// Serialized field by field; every public field here becomes an element in config.xml.
	/// </summary>
	[Serializable]
	public class Config
    {
		public int musicVolume;
		public int sfxVolume;
		public int shakePower;
		public Resolution resolution;
		public bool fullscreen;
		public bool ao;
		public bool aa;
		public bool dof;
		public bool grain;
		public bool reflections;
		public string language;
		public bool vsync;
		public bool chromatic;
		public bool uinput;
		public bool flashing;
		public bool flashingfx;
		public bool blood;
		public bool rumbleFlag;

        /// <summary>
        /// XmlSerializer runs this constructor before reading the file, so any of these five flags
        /// missing from the file stays true; all other fields start at 0, false or null.
        /// </summary>
        public Config()
        {
            flashing = true;
            blood = true;
            rumbleFlag = true;
            flashingfx = true;
            chromatic = true;
        }

		public void Print()
		{
			Debug.Log("CONFIG: music volume" + musicVolume);
			Debug.Log("CONFIG: sfx volume" + sfxVolume);
			Debug.Log("CONFIG: shakePower" + shakePower);
			Debug.Log("CONFIG: resolution" + resolution);
			Debug.Log("CONFIG: fullscreen" + fullscreen);
			Debug.Log("CONFIG: ao" + ao);
			Debug.Log("CONFIG: aa" + aa);
			Debug.Log("CONFIG: dof" + dof);
			Debug.Log("CONFIG: grain" + grain);
			Debug.Log("CONFIG: language" + language);
			Debug.Log("CONFIG: vsync" + vsync + " " + Screen.fullScreenMode);
			Debug.Log("CONFIG: UInput" + uinput);
		}
	}
	/// <summary>
	/// Shared by every static method below; Load replaces the whole instance when the file
	/// deserializes.
	/// </summary>
	public static Config gameConfig = new Config();
	/// <summary>
	/// Set only at the end of Load, so it stays false until a load has fully run.
	/// </summary>
	static bool didLoad = false;

	/// <summary>
	/// FileMode.Create truncates an existing file, so each call rewrites the whole config.
	/// </summary>
	public static void Save()
	{
		string fileName = Path.Combine(Application.persistentDataPath, "config.xml");
		XmlSerializer serializer = new XmlSerializer(typeof(Config));
		Debug.Log("Save file: " + fileName);
		using (FileStream stream = new FileStream(fileName, FileMode.Create))
		{
			serializer.Serialize(stream, gameConfig);
		}	
	}

	/// <summary>
	/// Called lazily by ApplyConfig and GetBool when didLoad is false.
	/// </summary>
	public static void Load()
	{
		// Forces a 1024x768 windowed mode when the reported screen size is 1 pixel or less, before
		// any defaults are read from the screen.
		if(Screen.width <= 1 || Screen.height <= 1)
		{
			Screen.SetResolution(1024, 768, false);
		}
		string fileName = Path.Combine(Application.persistentDataPath, "config.xml");
		Debug.Log("ConfigTest Load config file: " + fileName);
		XmlSerializer deserializer = new XmlSerializer(typeof(Config));
		// The bare catch takes any failure, so a missing file and a malformed one both reset
		// everything to defaults and overwrite the file.
		try
		{
			using (StreamReader read = new StreamReader(fileName))
			{
				Debug.Log("CONFIG: Found File" );
				gameConfig = (Config)deserializer.Deserialize(read);
			} 
		}
		catch {
			Debug.Log("CONFIG: File Not found");
			populateDefaultValues();
			Save();
		}	

		// A file that loads but holds a width of 0 or 1 is also replaced with defaults.
		if(gameConfig.resolution.width <= 1)
		{		
			populateDefaultValues();
			Save();
		}
					
		gameConfig.Print();			
		Debug.Log("ConfigTest gameConfig.uinput: " + gameConfig.uinput);
				
		// The saved flag is the inverse of the "xinput" menu setting; true turns off the external
		// XInput path in InControl.
		if(gameConfig.uinput)
			InControlManager.useXInputExternal = false;

		didLoad = true;
	}

	/// <summary>
	/// Overwrites fields on the existing instance; grain and language are left as they were.
	/// </summary>
	static void populateDefaultValues()
	{
		gameConfig.resolution = Screen.currentResolution;
		gameConfig.fullscreen = Screen.fullScreen;
		// Runs after fullscreen has been read, so the stored flag reflects the mode before this
		// switch.
		Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

		// Without a post-processing instance, aa, ao and dof keep their current values.
		if(PostprocessingControl.instance)
		{
			gameConfig.aa = PostprocessingControl.instance.GetAAState();
			gameConfig.ao = PostprocessingControl.instance.GetAOState();
			gameConfig.dof = PostprocessingControl.instance.GetDofState();
		}
		gameConfig.reflections = true;
		gameConfig.vsync = true;
		gameConfig.uinput = false;
		PlanarRealtimeReflection.SetGameConfigReflections(gameConfig.reflections);
		gameConfig.chromatic = true;
		gameConfig.musicVolume = 5;
		gameConfig.sfxVolume = 5;
		gameConfig.shakePower = 3;
		gameConfig.flashing = true;
		gameConfig.flashingfx = true;
		gameConfig.blood = true;	
		gameConfig.rumbleFlag = true;		
	}

	/// <summary>
	/// Nothing is applied unless PostprocessingControl.instance exists, even after a successful
	/// load.
	/// </summary>
	public static void ApplyConfig()
	{
		if(!didLoad)
			Load();
			
		if(PostprocessingControl.instance && didLoad)
		{
			// Guards against a zero or one-pixel resolution reaching Screen.SetResolution.
			if(gameConfig.resolution.width > 1 && gameConfig.resolution.height > 1)
			{
				Screen.SetResolution(gameConfig.resolution.width, gameConfig.resolution.height, gameConfig.fullscreen, gameConfig.resolution.refreshRate);
			}
			else
			{
				Debug.Log("Tried to set res 0!!!");
			}
			PostprocessingControl.instance.SetAAState(gameConfig.aa);
			PostprocessingControl.instance.SetAOState(gameConfig.ao);
			PostprocessingControl.instance.SetDofState(gameConfig.dof);
			PlanarRealtimeReflection.SetGameConfigReflections(gameConfig.reflections);
			PostprocessingControl.instance.SetChromaticValue(0.03f); // game specific
			// Settings use a 0..5 style scale divided by 5: default shake 3 gives 0.6, default
			// volume 5 gives 1.0.
			ScreenShake.SetMasterShake(gameConfig.shakePower/5f);
			SoundEngine.SetFloat("SettingsMusicVolume", gameConfig.musicVolume / 5f);
			SoundEngine.SetFloat("SettingsSfxVolume", gameConfig.sfxVolume / 5f);

			// Stick swapping is read from PlayerPrefs, not config.xml; a stored 1 swaps, any other
			// stored value unswaps, and a missing key changes nothing.
			if(Buttons.instance != null && PlayerPrefs.HasKey("SwapSticks"))
			{
				if(PlayerPrefs.GetInt("SwapSticks") == 1)
				{
					Buttons.instance.SwapSticks(true, true);
				}
				else
				{
					Buttons.instance.SwapSticks(false, true);
				}
			}

			PixelCrushers.DialogueSystem.DialogueManager.SetLanguage( gameConfig.language );

			// Maps the flag to one sync per vertical blank or no sync.
			if(gameConfig.vsync)
				QualitySettings.vSyncCount = 1;
			else
				QualitySettings.vSyncCount = 0;

			Debug.Log("Vsync: " + QualitySettings.vSyncCount);
		}
		else
		{
			Debug.Log("Config not loaded (lang)");
		}
	}

	static void setXInput(bool value)
	{
	}

	/// <summary>
	/// Unlike ApplyConfig this never triggers a load; before Load has run it does nothing.
	/// </summary>
	public static void ApplyWwiseSounds()
	{
		if(didLoad)
		{
			Debug.Log("Apply wwise: " + (gameConfig.musicVolume / 5f));
			SoundEngine.SetFloat("SettingsMusicVolume", gameConfig.musicVolume / 5f);
			SoundEngine.SetFloat("SettingsSfxVolume", gameConfig.sfxVolume / 5f);
		}
	}

	/// <summary>
	/// An unknown id changes nothing but still rewrites the file.
	/// </summary>
	public static void SetInt(string id, int value)
	{
		if(id == "music")
		{
			gameConfig.musicVolume = value;
		}
		else if(id == "sfx")
		{
			gameConfig.sfxVolume = value;
		}
		else if(id == "shake")
		{
			gameConfig.shakePower = value;
		}
		
		Save();
	}

	/// <summary>
	/// Each call saves immediately, so toggling several options writes the file once per option.
	/// </summary>
	public static void SetBool(string id, bool value)
	{
		if(id == "aa")
		{
			gameConfig.aa = value;
		}
		else if(id == "ao")
		{
			gameConfig.ao = value;
		}
		else if(id == "dof")
		{
			gameConfig.dof = value;
		}
		else if(id == "grain")
		{
			gameConfig.grain = value;
		}
		else if(id == "fullscreen")
		{
			gameConfig.fullscreen = value;
		}
		else if(id == "reflections")
		{
			gameConfig.reflections = value;
		}
		else if(id == "vsync")
		{
			gameConfig.vsync = value;
		}
		else if(id == "chromatic")
		{
			gameConfig.chromatic = value;
		}
		else if(id == "xinput")
		{
			// Stored inverted: SetBool("xinput", true) sets uinput false, and GetBool("xinput")
			// then returns true.
			gameConfig.uinput = !value;
		}
		else if(id == "flashing")
		{
			gameConfig.flashing = value;
		}
		else if(id == "blood")
		{
			gameConfig.blood = value;
		}
		else if(id == "rumble")
		{
			gameConfig.rumbleFlag = value;
		}
		else if(id == "flashing")
		{
			gameConfig.flashing = value;
		}
		else if(id == "flashingfx")
		{
			gameConfig.flashingfx = value;
		}
	
		Save();
	}

	/// <summary>
	/// Only stores and saves; the resolution reaches the screen on the next ApplyConfig.
	/// </summary>
	public static void SetResolution(Resolution res)
	{
		Debug.Log("Saving resolution: " + res.width + " x " + res.height);
		gameConfig.resolution = res;
		Save();
	}

	/// <summary>
	/// Before a load this reports the monitor's current resolution rather than the saved one; the
	/// height and refresh-rate getters follow the same rule.
	/// </summary>
	public static int GetScreenWidth()
	{
		if(didLoad)
			return gameConfig.resolution.width;
		else
			return Screen.currentResolution.width;
	}

	public static int GetScreenHeight()
	{
		if(didLoad)
			return gameConfig.resolution.height;
		else
			return Screen.currentResolution.height;
	}

	public static int GetScreenRefreshRate()
	{
		if(didLoad)
			return gameConfig.resolution.refreshRate;
		else
			return Screen.currentResolution.refreshRate;
	}

	/// <summary>
	/// Loads on first call so menus read saved values; an unrecognized id returns false.
	/// </summary>
	public static bool GetBool(string id)
	{
		if(!didLoad){
			Load();
		}

		if(id == "aa")
		{
			return gameConfig.aa;
		}
		else if(id == "ao")
		{
			return gameConfig.ao;
		}
		else if(id == "dof")
		{
			return gameConfig.dof;
		}
		else if(id == "grain")
		{
			return gameConfig.grain;
		}
		else if(id == "fullscreen")
		{
			return gameConfig.fullscreen;
		}
		else if(id == "reflections")
		{
			return gameConfig.reflections;
		}
		else if(id == "vsync")
		{
			return gameConfig.vsync;
		}
		else if(id == "xinput")
		{
			return !gameConfig.uinput;
		}
		else if(id == "flashing")
		{
			return gameConfig.flashing;
		}
		else if(id == "blood")
		{
			return gameConfig.blood;
		}
		else if(id == "rumble")
		{
			return gameConfig.rumbleFlag;
		}
		else if(id == "flashing")
		{
			return gameConfig.flashing;
		}
		else if(id == "flashingfx")
		{
			return gameConfig.flashingfx;
		}

		else if(id == "chromatic")
		{
			return gameConfig.chromatic;
		}

		return false;
	}

	/// <summary>
	/// Does not call Save, so the language reaches the file only on the next Save from another
	/// setter.
	/// </summary>
	public static void SetLanguage(string lang)
	{
		Debug.Log("Saving Language: " + lang);
		gameConfig.language = lang;
	}

	/// <summary>
	/// Does not trigger a load; an unknown id returns 0.
	/// </summary>
	public static int GetInt(string id)
	{
		if(id == "music")
		{
			return gameConfig.musicVolume;
		}
		else if(id == "sfx")
		{
			return gameConfig.sfxVolume;
		}
		else if(id == "shake")
		{
			return gameConfig.shakePower;
		}

		return 0;
	}

	/// <summary>
	/// These accessors default to true when no config instance exists.
	/// </summary>
	public static bool ShowBlood()
	{
		if(gameConfig == null)
			return true;
		return gameConfig.blood;
	}

	public static bool CanFlashEnemies()
	{
		if(gameConfig == null)
			return true; 
		return gameConfig.flashing;
	}

	public static bool CanFlashFullscreen()
	{
		if(gameConfig == null)
			return true; 
		return gameConfig.flashingfx;
	}

	public static bool CanRumble()
	{
		if(gameConfig == null)
			return true;
		return gameConfig.rumbleFlag;
	}

	public static bool GetChromatic()
	{
		if(gameConfig == null)
			return true;
		return gameConfig.chromatic;
	}

}
