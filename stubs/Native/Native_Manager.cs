// Stand-in for the project's Play Games wrapper (Native_Manager): never signed in; cloud saves fail, reports are dropped.
using System;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class Native_Manager
{
    static Native_Manager s_Instance;

    public Action OnSaveWorkFail;
    public Action<byte[], ISavedGameMetadata> OnSaveWorkSuccess;

    static Native_Manager()
    {
        Engine.OnReset += () => s_Instance = null;
    }

    public static Native_Manager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new Native_Manager();
            }
            return s_Instance;
        }
    }

    public void SaveGame()
    {
        Fail();
    }

    public void LoadFromCloud()
    {
        Fail();
    }

    // The failed sign-in answers after a short wait, on the main thread, as the service would.
    void Fail()
    {
        Action fail = OnSaveWorkFail;
        if (fail != null)
        {
            Loom.QueueOnMainThread(fail, 0.5f);
        }
    }

    public void ReportAchievement(ACHIEVEMENT achievement)
    {
    }

    public void ReportBestStage(int stage)
    {
    }

    public void ShowAchievement()
    {
    }

    public void ShowLeaderBoard()
    {
    }

    public static void PurchaseLog(string productID, string productName, string category, int quantity, double amount, string currency, string transactionID)
    {
    }
}
