using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#region GAMEDATA CLASS
[System.Serializable]
public class GAMESCENE_DATA
{
    public List<PANEL_DATA> m_PanelList = new List<PANEL_DATA>();

    public int m_Score = 0;
    public float m_Time = 0;
    public int m_HighestCellNum = 0;

    public int m_GetCoin = 0;

    public bool m_ExistHighNum256 = false;
    public bool m_ExistHighNum1024 = false;
    public int m_ContinueCount = 0;
    public List<int> m_TempAddScore;
    public bool isResultOn=false;

    public List<int> m_StageScore;
    public List<int> m_StageStar;

    public int m_DragCount;
}
[System.Serializable]
public class PANEL_DATA
{
    public int m_BlockNum;
    public int m_PosX;
    public int m_PosY;
    public BlockType blockType;
    public CellType1 attrType1;
    public CellType2 attrType2;
    public CellType3 attrType3;

    public float m_TransformPosX;
    public float m_TransformPosY;
    public float m_TransformPosZ;

    public float m_TransformScaleX;
    public float m_TransformScaleY;
    public float m_TransformScaleZ;

    public int attrValue1;
}
#endregion




#region IN-APP PURCHASING
public class InApp_Manager : MonoBehaviour, IStoreListener
{
    static IExtensionProvider extensionProvider;
    static bool isInitialized = false;
    public static System.Action OnComplete;
    public const string productId1 = "gold_2500";
    public const string productId2 = "gold_7000";
    public const string productId3 = "gold_20000";
    public const string productId4 = "gold_50000";
    public const string productId5 = "remove_ad";
    public const string productId6 = "music_02";
    public const string productId7 = "music_03";
    public const string productId8 = "music_04";
    public const string productId9 = "music_05";
    public const string productId10 = "gold_300000";

    string[] productList = new string[]
    {
        productId1,
        productId2,
        productId3,
        productId4,
        productId10,
        productId5,
        productId6,
        productId7,
        productId8,
        productId9,
    };
    
    static IStoreController storeController = null;
    
    private static InApp_Manager _instance;

    private void Start()
    {
        // isInitialized is static, so only the first instance to start sets up purchasing, even
        // when more instances are created later.
        if (!isInitialized)
        {
            isInitialized = true;
            InitializePurchasing();
        }
    }
    
    public void Init()
    {
        
    }
    

    
    private bool IsInitialized()
    {
        return (storeController != null && extensionProvider != null);
    }
    public void InitializePurchasing() {
        
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
        builder.AddProduct(productId1, ProductType.Consumable, new IDs(){{productId1, AppleAppStore.Name},{productId1, GooglePlay.Name},});
        builder.AddProduct(productId2, ProductType.Consumable, new IDs(){{productId2, AppleAppStore.Name},{productId2, GooglePlay.Name},});
        builder.AddProduct(productId3, ProductType.Consumable, new IDs(){{productId3, AppleAppStore.Name},{productId3, GooglePlay.Name},});
        builder.AddProduct(productId4, ProductType.Consumable, new IDs(){{productId4, AppleAppStore.Name},{productId4, GooglePlay.Name},});
        builder.AddProduct(productId5, ProductType.NonConsumable, new IDs(){{productId5, AppleAppStore.Name},{productId5, GooglePlay.Name},});
        builder.AddProduct(productId6, ProductType.NonConsumable, new IDs(){{productId6, AppleAppStore.Name},{productId6, GooglePlay.Name},});
        builder.AddProduct(productId7, ProductType.NonConsumable, new IDs(){{productId7, AppleAppStore.Name},{productId7, GooglePlay.Name},});
        builder.AddProduct(productId8, ProductType.NonConsumable, new IDs(){{productId8, AppleAppStore.Name},{productId8, GooglePlay.Name},});
        builder.AddProduct(productId9, ProductType.NonConsumable, new IDs(){{productId9, AppleAppStore.Name},{productId9, GooglePlay.Name},});
        builder.AddProduct(productId10, ProductType.Consumable, new IDs(){{productId10, AppleAppStore.Name},{productId10, GooglePlay.Name},});

		UnityPurchasing.Initialize(this, builder);
    }
    
    
    
    
    public void BuyProductID(INAPPITEM Item)
    {
        // The INAPPITEM value is used as an index into productList, so the enum order must match
        // the array order, which puts gold_300000 before remove_ad.
        string productId = productList[(int)Item];
        
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.ShowLoadingIndicator();
        }

        // The purchase starts one second after the loading indicator is shown; each path that does
        // not reach InitiatePurchase hides the indicator again.
        LeanTween.delayedCall(1, () =>
        {
            try
            {
                if (IsInitialized())
                {
                    Product p = storeController.products.WithID(productId);

                    if (p != null && p.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", p.definition.id));
                        storeController.InitiatePurchase(p);
                    }
                    else
                    {
                        if (Data_Manager.Instance != null)
                        {
                            Data_Manager.Instance.HideLoadingIndicator();
                        }
                        
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                else
                {
                    if (Data_Manager.Instance != null)
                    {
                        Data_Manager.Instance.HideLoadingIndicator();
                    }
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception e)
            {
                if (Data_Manager.Instance != null)
                {
                    Data_Manager.Instance.HideLoadingIndicator();
                }
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        });
    }
    
    
    
    
    public void RestorePurchase()
    {
        
        
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        
        // Restoring is offered only on Apple platforms; on other platforms the method only logs a
        // message and nothing is restored.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            bool re = false;
            apple.RestoreTransactions((result) => {
                re = result;
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    

    
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        storeController = sc;
        extensionProvider = ep;
    }

    
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }
    
    
    
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var validPurchase = true;
        // The receipt is validated against the tangle data and the app identifier; an
        // IAPSecurityException marks the purchase as invalid and nothing is granted.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            IPurchaseReceipt productReceipt = null;
            // Only the first receipt in the result is used for the purchase log.
            foreach (IPurchaseReceipt purchaseReceipt in result)
            {
                productReceipt = purchaseReceipt;
                Debug.Log(purchaseReceipt.productID);
                Debug.Log(purchaseReceipt.purchaseDate);
                Debug.Log(purchaseReceipt.transactionID);                
                break;
            }

            // If the validator returns no receipts, productReceipt stays null and the exception
            // thrown here is not an IAPSecurityException, so it leaves ProcessPurchase.
            var product = storeController.products.WithStoreSpecificID(productReceipt.productID);
            Native_Manager.PurchaseLog(productReceipt.productID, args.purchasedProduct.definition.id, GetItemCategory(productReceipt.productID), quantity: 1, amount: Convert.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode, productReceipt.transactionID);
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }


        // OnComplete runs once and is then cleared, so each callback belongs to a single purchase.
        if (validPurchase)
        {
            PurchaseItem(args.purchasedProduct.definition.id);
            if (OnComplete != null)
            {
                OnComplete();
                OnComplete = null;
            }
        }

        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.HideLoadingIndicator();
        }
        // Complete is returned even for an invalid receipt, so the store does not deliver that
        // transaction again.
        return PurchaseProcessingResult.Complete;
    }
    
    /// <summary>
    /// An unknown ID is returned unchanged as its own category.
    /// </summary>
    static string GetItemCategory(string itemID)
    {
        string category = itemID;
        switch (itemID)
        {
            case productId1:
            case productId2:
            case productId3:
            case productId4:
                category = "GOLD";
                break;
            
            case productId5:
                category = "RemoveAD";
                break;
            
            case productId6:
            case productId7:
            case productId8:
            case productId9:
                category = "MUSIC";
                break;
            
            case productId10:
                category = "GOLD";
                break;
                
        }

        return category;
    }
    
    /// <summary>
    /// Non-gold items leave goldVal at 0, so AddCoin is still called, but with zero.
    /// </summary>
    static void PurchaseItem(string itemID)
    {
        int goldVal = 0;
        switch (itemID)
        {
            case productId1:
                goldVal = 2500;
                break;
            
            case productId2:
                goldVal = 7000;
                break;
            
            case productId3:
                goldVal = 20000;
                break;
            
            case productId4:
                goldVal = 50000;
                break;
            
            case productId10:
                goldVal = 300000;
                break;
            
            case productId5:
                // Ad removal is stored only in PlayerPrefs under the key RemoveAds.
                PlayerPrefs.SetInt("RemoveAds", 1);
                var popup = GameObject.Find("AdFreePopup");
                if (popup)
                {
                    GameObject.Find("AdFreePopup").SetActive(false);
                }
                break;
            
			
            case productId6:
                PlayerData.instance.AddMusicItem("ALBUM_2");
                break;
            
			case productId7:
                PlayerData.instance.AddMusicItem("ALBUM_3");
                break;
			
			case productId8:
                PlayerData.instance.AddMusicItem("ALBUM_4");
                break;
			
			case productId9:
                PlayerData.instance.AddMusicItem("ALBUM_5");
                break;
			
        }
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.AddCoin(goldVal);
        }
        

    }
    
    
    
    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.HideLoadingIndicator();
        }
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Returns null until the store controller and the extension provider are both set by
    /// OnInitialized.
    /// </summary>
    public Product GetProduct(INAPPITEM Item)
    {
        if (IsInitialized())
        {
            string productId = productList[(int)Item];
            return storeController.products.WithID(productId);
        }
        else
        {
            return null;
        }
    }

   
    


    /// <summary>
    /// The instance is created on first access and kept across scene loads; an instance placed in a
    /// scene is not picked up here.
    /// </summary>
    public static InApp_Manager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("InApp_Manager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<InApp_Manager>();
            }

            return _instance;
        }
    }
    
}
#endregion



#region MISSION SYSTEM

public class Mission_Manager : MonoBehaviour
{
    public GameObject[] m_MissionSession;
    MissionDataFileList MissionDataList;
    string DataPath;
    static readonly object saveLock = new object();
    static string saveText;

    public List<MissionDataFile> m_CurrentMission = new List<MissionDataFile>();
    public GameObject m_MissionChest;
    public bool isRewardAllClear;
    private List<MissionDataSet> m_MissionList = new List<MissionDataSet>();

    public GameObject m_MissionButton;
    public GameObject m_MissionMark;
    public Animator m_MissionAnimator;
    
    public int ClearMissionCount = 0;

    private void Start()
    {
        DateTime today = DateTime.Today;
        // The stored date; a first launch has none and takes the first branch below.
        DateTime TempDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("Mission_Date", today.AddDays(-1).ToBinary().ToString())));
        
        // A first launch creates a set; any later day after the stored date picks a set not used
        // yet; only when the stored date is today or later does the saved file get loaded.
        if (!PlayerPrefs.HasKey("Mission_Date"))
        {
            PlayerPrefs.SetString("Mission_Date",today.ToBinary().ToString());
            CreateNewDailyMission();
            SaveToFile();
        }
        else if ((today - TempDate).TotalDays >= 1)
        {
            PlayerPrefs.SetString("Mission_Date",today.ToBinary().ToString());
            SelectDailyMission();
            SaveToFile();
        }
        else
        {
            LoadFromFile();
            SaveToFile();
        }
        
        // The mark is reset first and turned back on only if some mission is cleared but its
        // reward has not been collected.
        MissionMark(false);
        for (int i = 0; i < m_CurrentMission.Count; i++)
        {
            if (m_CurrentMission[i].isCleared == 1 && m_CurrentMission[i].isRewarded == 0)
            {
                MissionMark(true);
                break;
            }
        }
    }

    void CreateNewDailyMission() // 매일 새로운미션 선택 (셋트 선택)
    {
        LoadXml();

        int num = 0;
        m_CurrentMission.Clear();

        num = UnityEngine.Random.Range(0, m_MissionList.Count);

        MissionData[] TempData = m_MissionList[num].missionData;

        for (int i = 0; i < TempData.Length; i++)
        {
            MissionDataFile missionSet = new MissionDataFile();
            missionSet.MissionDescription = TempData[i].languageKey;
            missionSet.MissionProgress = TempData[i].progress;
            missionSet.MissionProgressing = 0;
            missionSet.MissionTarget = TempData[i].target;
            missionSet.RewardCoin = TempData[i].reward;
            missionSet.SetNum = TempData[i].set;
            missionSet.isRewarded = 0;
            missionSet.isCleared = 0;
            // The assignment also writes 3 into the shared set data, so SelectDailyMission will
            // skip this set later, since it only accepts sets whose first entry has a count of 0.
            missionSet.SelectedCount = TempData[i].selectedCount = 3;
            m_CurrentMission.Add(missionSet);
        }
    }

    void SelectDailyMission()
    {
        LoadXml();

        int num = 0;
        m_CurrentMission.Clear();

        int count = 0;
        // The loop gives up after 99 draws; if every set has already been used, the current
        // mission list is left empty.
        while (true)
        {
            count++;
            if (count >= 100)
            {
                break;
            }

            num = UnityEngine.Random.Range(0, m_MissionList.Count);

            MissionData[] TempData = m_MissionList[num].missionData;

            // Only the first entry of a set is checked; it stands for the whole set's used state.
            if (TempData[0].selectedCount != 0)
                continue;

            for (int i = 0; i < TempData.Length; i++)
            {
                MissionDataFile missionSet = new MissionDataFile();
                missionSet.MissionDescription = TempData[i].languageKey;
                missionSet.MissionProgress = TempData[i].progress;
                missionSet.MissionProgressing = 0;
                missionSet.MissionTarget = TempData[i].target;
                missionSet.RewardCoin = TempData[i].reward;
                missionSet.SetNum = TempData[i].set;
                missionSet.isRewarded = 0;
                missionSet.isCleared = 0;
                missionSet.SelectedCount = TempData[i].selectedCount = 3;
                m_CurrentMission.Add(missionSet);
            }
            break;
        }
    }

    void LoadXml()
    {
        // The list is copied, but the MissionDataSet objects in it are shared with the game data,
        // so changes made through them show there too.
        m_MissionList = new List<MissionDataSet>(Data_Manager.Instance.gamedata.missionSet);
    }

    public void SaveToFile()
    {
        // The path and the missions are read here on the main thread; the worker only writes the
        // text. Saves are written one at a time, each with the newest text, so a late worker
        // never writes an older one.
        if (DataPath == string.Empty || DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }

        MissionDataList = new MissionDataFileList();
        MissionDataList.m_MissionData_List = new List<MissionDataFile>();

        MissionDataList.rewardAllClear = isRewardAllClear;

        for (int i = 0, cnt = m_CurrentMission.Count; i < cnt; i++)
        {
            MissionDataList.m_MissionData_List.Add(m_CurrentMission[i]);
        }

        MissionDataList.ClearMissionCount = ClearMissionCount;

        lock (saveLock)
        {
            saveText = JsonUtility.ToJson(MissionDataList);
        }

        Loom.RunAsync(() =>
        {
            try
            {
                lock (saveLock)
                {
                    // Both paths are built by plain concatenation with a backslash separator;
                    // LoadFromFile must use the same names or it will look for different files.
                    string FilePath = "\\MS.bin";
                    string Path = DataPath + FilePath;

                    FileStream file = new FileStream(Path, FileMode.Create);
                    StreamWriter writer = new StreamWriter(file);
                    writer.Write(saveText);
                    // The backup copy is written only after the main file is closed, so a failure
                    // while writing the main file leaves the previous backup untouched.
                    writer.Close();

                    string fileBackup = "\\MSb.bin";
                    string backupPath = DataPath + FilePath;
                    backupPath = DataPath + fileBackup;

                    FileStream backupfile = new FileStream(backupPath, FileMode.Create);
                    StreamWriter backupWriter = new StreamWriter(backupfile);
                    backupWriter.Write(saveText);
                    backupWriter.Close();
                }
            }
            catch (Exception e)
            {
                Debug.Log("Mission save failed: " + e.Message);
            }
        });

    }

    void LoadFromFile()
    {

        if (DataPath == string.Empty || DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }

        string FilePath = "\\MS.bin";
        string Path = DataPath + FilePath;
        string fileBackup = "\\MSb.bin";
        string backupPath = DataPath + FilePath;
        FileStream file = null;
        try
        {
            file = new FileStream(Path, FileMode.Open);
            StreamReader reader = new StreamReader(file);
            MissionDataList = JsonUtility.FromJson<MissionDataFileList>(reader.ReadToEnd());
            file.Close();
        }
        catch (Exception)
        {
            if (file != null)
            {
                file.Close();
            }
            // The backup path is only built here, after the main file failed to open or parse;
            // until then backupPath still points at the main file.
            backupPath = DataPath + fileBackup;
            if (!File.Exists(backupPath))
            {
                CreateNewDailyMission();
                SaveToFile();
            }
            else
            {
                FileStream backUpFile = new FileStream(backupPath, FileMode.Open);

                try
                {
                    StreamReader backupReader = new StreamReader(backUpFile);
                    MissionDataList = JsonUtility.FromJson<MissionDataFileList>(backupReader.ReadToEnd());
                    backUpFile.Close();
                }
                catch (Exception)
                {
                    backUpFile.Close();
                    CreateNewDailyMission();
                    SaveToFile();
                }
            }


        }

        // A file that parsed but holds no missions is treated like a missing file and replaced
        // with a new daily set.
        if (MissionDataList != null)
        {
            if (MissionDataList.m_MissionData_List.Count != 0)
            {
                m_CurrentMission.Clear();
                for (int i = 0; i < MissionDataList.m_MissionData_List.Count; i++)
                {
                    m_CurrentMission.Add(MissionDataList.m_MissionData_List[i]);
                }

                ClearMissionCount = MissionDataList.ClearMissionCount;
                isRewardAllClear = MissionDataList.rewardAllClear;
            }
            else
            {
                CreateNewDailyMission();
                SaveToFile();
            }
        }
    }
    
    public void ReportMission(int blockNum, int Score = 0)
    {
        if (Score != 0)
        {
            // 점수 미션.
            for (int i = m_CurrentMission.Count, j = 0; j < i; j++)
            {
                if(m_CurrentMission[j].MissionProgress != 0 || m_CurrentMission[j].MissionTarget > Score || m_CurrentMission[j].isCleared == 1 || m_CurrentMission[j].isRewarded == 1)
                    continue;
                m_CurrentMission[j].isCleared = 1;
                ClearMissionCount++;
                MissionMark(true);
            }
        }
        else
        {
            // 블럭 업적 미션.
            for (int i = m_CurrentMission.Count, j = 0; j < i; j++)
            {
                MissionDataFile missionData = m_CurrentMission[j];

                // Block missions advance by one for each report of their target number;
                // MissionProgressing is clamped to MissionProgress at the moment of clearing.
                if (blockNum != missionData.MissionTarget || missionData.isCleared == 1 ||
                    missionData.isRewarded == 1 || missionData.MissionProgressing >= missionData.MissionProgress)
                    continue;
                
                missionData.MissionProgressing++;
                if (missionData.MissionProgressing < missionData.MissionProgress)
                    continue;
                missionData.MissionProgressing = missionData.MissionProgress;
                missionData.isCleared = 1;
                ClearMissionCount++;
                MissionMark(true);
            }
        }
        // Every report triggers a save, including reports that changed nothing.
        SaveToFile();
    }

    public void MissionMark(bool flag)
    {
        if(flag)
        {
            m_MissionMark.SetActive(true);
            m_MissionAnimator.enabled = true;

        }
        else
        {
            m_MissionMark.SetActive(false);
            m_MissionAnimator.Rebind();
            m_MissionAnimator.enabled = false;


        }
    }

    public void MissionButtonActive(bool flag)
    {
        m_MissionButton.SetActive(flag);
    }
}

[System.Serializable]
public class MissionDataFileList
{
    public int ClearMissionCount;
    public bool rewardAllClear;
    public List<MissionDataFile> m_MissionData_List = new List<MissionDataFile>();
}

[System.Serializable]
public class MissionDataFile
{
    public int SetNum;
    public string MissionDescription;
    public int MissionProgress;
    public int MissionProgressing;
    public int MissionTarget;
    public int RewardCoin;
    public int isRewarded;
    public int isCleared;
    public int isClearInfoRewarded;
    public int SelectedCount;
}
#endregion
