/*
 * Keeps the player's progress (best level times, death count, unlocked level and save version) in
 * one optionSet. It persists that set as XML in isolated storage after getting a StorageDevice
 * through the platform's asynchronous selector. SaveGlobalOptions and LoadGlobalOptions only raise
 * a request flag and start device retrieval. HandleSaveLoadOptions must be called repeatedly until
 * the request completes, and a pending save is handled before a pending load. Init must run first,
 * since it creates the optionSet that the accessors use, and device loss turns saving off and
 * shows an error screen once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Serialization;

// Game specific save parameters
public static class SaveManager
{
    #region  Fields
    /// <summary>
    /// Loaded files whose SaveVersion differs from this are discarded in favour of defaults.
    /// </summary>
    private const int CUR_SAVE_VER = 0;
    /// <summary>
    /// Base name of the save file in the user store; the .sav extension is added where the file is
    /// opened.
    /// </summary>
    private const string SAVE_DEFINE_NAME = "JetpackRaptureSave";
    private static bool m_bSaveOptionsRequested;
    private static bool m_bLoadOptionsRequested;
    /// <summary>
    /// Set once the error screen has been shown so that it appears only once; a finished load
    /// clears it.
    /// </summary>
    private static bool m_bDisplayedFailure;
    /// <summary>
    /// Starts true. UpdateCanSave and a failed device check on load clear it, and only a load that
    /// reaches a connected device sets it again.
    /// </summary>
    private static bool m_bCanSave;
    /// <summary>
    /// True from opening the selector until its result is collected, so EndShowSelector runs once
    /// per selector.
    /// </summary>
    private static bool m_bIsShowingDeviceSelector;

    //The StorageDevice that is figured out from device selection
    static IAsyncResult getDeviceResult;
    /// <summary>
    /// Cached device, reused until ResetSaveState clears it or the active player is found signed
    /// out.
    /// </summary>
    private static StorageDevice m_StorageDevice;
    /// <summary>
    /// In-memory progress; the setters change it at once and a save writes it out.
    /// </summary>
    private static optionSet m_savedOptions;
    #endregion

    public static void Init()
    {
        m_bSaveOptionsRequested = false;
        m_bLoadOptionsRequested = false;
        m_bDisplayedFailure = false;
        m_bCanSave = true;
        m_bIsShowingDeviceSelector = false;
        getDeviceResult = null;
        m_StorageDevice = null;
        m_savedOptions = new optionSet();
    }

    /// <summary>
    /// Ignored while saving is disabled, the Guide is open or a save is already pending. The device
    /// call only starts retrieval; the write happens in HandleSaveLoadOptions.
    /// </summary>
    public static void SaveGlobalOptions()
    {
        if (m_bCanSave)
        {
            if (!Guide.IsVisible)
            {
                if (!m_bSaveOptionsRequested)
                {
                    m_bSaveOptionsRequested = true;
                    bool isRetrieving;
                    GetStorageDevice(out isRetrieving);
                }
            }
        }
    }

    /// <summary>
    /// Same gating as saving; the read and any fallback to defaults happen in
    /// HandleSaveLoadOptions.
    /// </summary>
    public static void LoadGlobalOptions()
    {
        if (m_bCanSave)
        {
            if (!Guide.IsVisible)
            {
                if (!m_bLoadOptionsRequested)
                {
                    m_bLoadOptionsRequested = true;
                    bool isRetrieving;
                    GetStorageDevice(out isRetrieving);
                }
            }
        }
    }

    /// <summary>
    /// Polls the pending request. While the device is still being retrieved the flags stay set, so
    /// the next call tries again. Once retrieval finishes, the request is cleared whether or not
    /// anything was written or read.
    /// </summary>
    public static void HandleSaveLoadOptions()
    {
        if (m_bSaveOptionsRequested)
        {
            try
            {
                bool isRet_Save;
                StorageDevice resDevice_Save = GetStorageDevice(out isRet_Save);
                if (!isRet_Save)
                {
                    if (resDevice_Save != null)
                    {
                        if (resDevice_Save.IsConnected)
                        {
                            //SAVE THE FILE!
                            optionSet saveObj =  m_savedOptions;
                            // saveObj is the cached object itself, so the version stamp also lands
                            // in memory.
                            saveObj.SaveVersion = CUR_SAVE_VER;

                            using IsolatedStorageFile userSaveStore = IsolatedStorageFile.GetUserStoreForApplication();
                            string filePath = SAVE_DEFINE_NAME + ".sav";
                            using Stream innerSaveStream = userSaveStore.OpenFile(filePath, FileMode.Create);
                            XmlSerializer xmlOutSaver = new XmlSerializer(typeof(optionSet));
                            xmlOutSaver.Serialize(innerSaveStream, saveObj);
                            innerSaveStream.Close();
                            userSaveStore.Dispose();
                        }
                    }
                }

                // A finished attempt, successful or not, clears the request and rechecks the
                // device; a missing device disables saving and shows the error.
                if (!isRet_Save)
                {
                    m_bSaveOptionsRequested = false;
                    UpdateCanSave();
                    if (!CanSave())
                    {
                        DisplaySaveFailure();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during retrieval or writing ends the request the same way.
                m_bSaveOptionsRequested = false;
                UpdateCanSave();
                if (!CanSave())
                {
                    DisplaySaveFailure();
                }
            }
        }
        else if (m_bLoadOptionsRequested)
        {
            bool isRet_Load;
            StorageDevice resDevice_Load = GetStorageDevice(out isRet_Load);
            if (!isRet_Load)
            {
                if (resDevice_Load != null && resDevice_Load.IsConnected)
                {
                    try
                    {
                        // Attempt to Load the file
                        using IsolatedStorageFile userLoadStore = IsolatedStorageFile.GetUserStoreForApplication();
                        string filePath = SAVE_DEFINE_NAME + ".sav";
                        // Reaching a connected device turns saving back on, even if it had been
                        // disabled.
                        m_bCanSave = true;
                        if (userLoadStore.FileExists(filePath))
                        {

                            using Stream innerLoadStream = userLoadStore.OpenFile(filePath, FileMode.Open);
                            XmlSerializer xmlInLoader = new XmlSerializer(typeof(optionSet));
                            optionSet loadedOptions = (optionSet)xmlInLoader.Deserialize(innerLoadStream);

                            // Only a matching version is adopted. It replaces m_savedOptions, so
                            // objects returned by earlier GetSavedData calls keep the old data.
                            if (loadedOptions.SaveVersion == CUR_SAVE_VER)
                            {
                                m_savedOptions = loadedOptions;
                            }
                            else
                            {
                                SetOptionsDefault();
                            }
                            innerLoadStream.Close();
                        }
                        else
                        {
                            // No file yet, so progress starts from defaults.
                            SetOptionsDefault();
                        }
                        // Close the unmanaged resources
                        userLoadStore.Dispose();
                    }
                    catch (Exception)
                    {
                        // Unreadable or malformed files fall back to defaults.
                        SetOptionsDefault();
                    }
                }
                else
                {
                    // No device, or a disconnected one: defaults in memory and saving turned off.
                    SetOptionsDefault();
                    m_bCanSave = false;
                }
            }
            if (!isRet_Load)
            {
                m_bLoadOptionsRequested = false;
                // Clearing the shown flag lets the failure screen appear again after each load.
                m_bDisplayedFailure = false;
                if (!CanSave())
                {
                    DisplaySaveFailure();
                }
            }
        }
    }

    /// <summary>
    /// Forgets the device and any pending requests, so the next call starts selection afresh.
    /// m_bCanSave and the progress data are left as they are.
    /// </summary>
    public static void ResetSaveState()
    {
        getDeviceResult = null;
        m_StorageDevice = null;
        m_bSaveOptionsRequested = false;
        m_bLoadOptionsRequested = false;
        m_bIsShowingDeviceSelector = false;
    }

    /// <summary>
    /// Keeps the lower time per level and treats negative entries as no record. For example, a
    /// stored 15000 with a new 12000 stores 12000, a new 18000 keeps 15000, and a stored -1 takes
    /// any time. level must index into LevelTimes.
    /// </summary>
    public static void SetTime(int level, int time)
    {
        //Even if save was not good, cache opts in case it goes good
        if (m_savedOptions.LevelTimes[level] > time || m_savedOptions.LevelTimes[level] < 0)
        {
            m_savedOptions.LevelTimes[level] = time;
        }
    }

    public static void SetDeath()
    {
        // Counted in memory only; the next save persists it.
        m_savedOptions.Deaths++;
    }

    /// <summary>
    /// Thirty values rising by 1000 from 10000, so entry i is 10000 + 1000 × i.
    /// </summary>
    public static int[] ChallengeTimes = new int[]
    {
        10000, 11000, 12000,
        13000, 14000, 15000,
        16000, 17000, 18000,
        19000, 20000, 21000,
        22000, 23000, 24000,
        25000, 26000, 27000,
        28000, 29000, 30000,
        31000, 32000, 33000,
        34000, 35000, 36000,
        37000, 38000, 39000,
    };

    public static int NumDeaths
    {
        get
        {
            return m_savedOptions.Deaths;
        }
    }
    public static int UnlockedLevel
    {
        get
        {
            return m_savedOptions.UnlockedLevel;
        }
        set
        {
            // Only raises the unlocked level and ignores smaller values, so only SetOptionsDefault
            // or a load can lower it.
            if(m_savedOptions.UnlockedLevel < value)
            {
                m_savedOptions.UnlockedLevel = value;
            }
        }
    }
    public static int GetTime(int level)
    {
        return m_savedOptions.LevelTimes[level];        
    }

    /// <summary>
    /// True from the save request until HandleSaveLoadOptions finishes it, including while waiting
    /// on the device.
    /// </summary>
    public static bool IsSaving()
    {
        return m_bSaveOptionsRequested;
    }
    /// <summary>
    /// Returns the device or null, with isRetrieving true while the selector result is outstanding,
    /// so callers poll it. A null with isRetrieving false means the active menu player is not
    /// signed in or the selector gave no device.
    /// </summary>
    public static StorageDevice GetStorageDevice(out bool isRetrieving)
    {
        #region Check for storage device
        //If the last device (if it exists) is still connected, no need to retrieve again
        bool noCheck = false;
        // A cached device is reused while the active menu player is still signed in. Otherwise the
        // cache and the selector result are dropped and selection starts over below.
        if (m_StorageDevice != null && !noCheck)
        {
            //Determine if player is connected wi device
            PlayerIndex playerIndex = ControlManager.GetPlayerIndex(ControlManager.ActiveMenuIndex);
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer == null)
            {
                m_StorageDevice = null;
                getDeviceResult = null;
            }
            else
            {
                //All good so far
                isRetrieving = false;
                return m_StorageDevice;
            }
        }
        else if (m_StorageDevice != null)
        {
            isRetrieving = false;
            return m_StorageDevice;
        }
        
        PlayerIndex playIndex = ControlManager.GetPlayerIndex(ControlManager.ActiveMenuIndex);
        SignedInGamer gamerFound = null;
        // Finds the signed-in gamer for the active menu's player index; if none is found, the call
        // ends with no device and no retrieval in progress.
        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
        {
            if (gamer.PlayerIndex == playIndex)
            {
                gamerFound = gamer;
            }
        }
        if (!noCheck)
        {
            if (gamerFound == null)
            {
                // Player is not signed in when we would expect them to be 
                isRetrieving = false;
                return null;
            }
        }

        // Opens the selector only if none is pending and the Guide is closed. If the Guide is open
        // nothing starts and the call reports retrieving, so a later poll opens it.
        if (getDeviceResult == null)
        {
            if (!Guide.IsVisible)
            {

                getDeviceResult = StorageDevice.BeginShowSelector(null, null);
                m_bIsShowingDeviceSelector = true;
            }
        }

        //Process the get device request
        if (getDeviceResult != null && getDeviceResult.IsCompleted)
        {
            // Collects the selector result once. After that getDeviceResult stays completed, so
            // later calls return the cached device, possibly null, without reopening the selector
            // until the result is cleared.
            if (m_bIsShowingDeviceSelector)
            {
                m_StorageDevice = StorageDevice.EndShowSelector(getDeviceResult);
                m_bIsShowingDeviceSelector = false;
            }
            isRetrieving = false;
            return m_StorageDevice;
        }
        isRetrieving = true;
        return null;
        #endregion
    }

    public static bool CanSave()
    {
        return m_bCanSave;
    }

    public static void UpdateCanSave()
    {
        // Only ever turns saving off: a finished retrieval with no device or a disconnected one
        // clears m_bCanSave, while a retrieval still in progress changes nothing.
        if (m_bCanSave)
        {
            bool isRet;
            StorageDevice resDevice = GetStorageDevice(out isRet);
            if (!isRet)
            {
                if (resDevice == null || !resDevice.IsConnected)
                {
                    m_bCanSave = false;
                }
            }
        }
    }

    public static void DisplaySaveFailure()
    {
        // Shows the error screen at most once until a finished load clears m_bDisplayedFailure;
        // the screen object is created but not kept here.
        if (!m_bDisplayedFailure)
        {
            m_bDisplayedFailure = true;
            new Screens.GenericErrScreen(ControlManager.ActiveMenuIndex, "Either your memory device got\ndisconnected at some point or\nyou are not using a profile\nthat can save.\nSaving of progress has \nbeen disabled.");
        }
    }

    public static bool DisplayedSaveFailure()
    {
        return m_bDisplayedFailure;
    }

    public static void SetOptionsDefault()
    {
        // Resets the existing object in place, so objects returned by GetSavedData see the
        // defaults. LevelTimes gets 50 entries of -1, the no-time marker that SetTime checks for.
        m_savedOptions.SaveVersion = CUR_SAVE_VER;
        m_savedOptions.LevelTimes = new List<int>();
        m_savedOptions.Deaths = 0;
        m_savedOptions.UnlockedLevel = 0;
        for (int i = 50; i > 0; i--)
        {
            m_savedOptions.LevelTimes.Add(-1);
        }
    }

    /// <summary>
    /// Returns the live object, not a copy; changes made through it are what the next save writes.
    /// </summary>
    public static optionSet GetSavedData()
    {
        return m_savedOptions;
    }
}
