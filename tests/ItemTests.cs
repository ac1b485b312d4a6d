/*
 * Drives items and stores through TestWorld's scripted commands, checking the effects in
 * Data_Manager, PlayerData's item counts and the top bar texts. Stage opens every stage, takes the
 * daily reward and Button_Gold's coins, then enters a stage, or Classic for 0. BuyAndUse expects
 * the item to be absent: the first tap opens the item store, one is bought, and the second tap
 * uses or arms it. Cell prints a cell's block kinds and floor, so the hammer's result on each kind
 * is one string compare. The rule tests pin down the hammer, delete, shuffle and add-move effects
 * and the refused receipts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Items, the item store, the coin store (billing stand-in) and free coins (ad stand-in).
public class ItemTests
{
    // Stage N from the lobby, every stage open, with coins from the debug handler, mission popup
    // closed.
    static TestWorld Stage(int stage)
    {
        TestWorld w = new TestWorld();
        // One below MAX_STAGE as the last open level opens every stage. Coins are taken before
        // entering so that items can be bought.
        PlayerData.instance.lastOpenLevel = Data_Manager.MAX_STAGE - 1;
        w.Run("tap DailyRewardPopup.GetButton");
        w.Run("tap Button_Manager.Button_Gold");
        w.Run(stage == 0 ? "tap MainSceneScript.Button_Classic" : "tap MainSceneScript.Button_Stage " + stage);
        w.Run("tap MissionStagePopup.Button_Close");
        return w;
    }

    static Data_Manager Dm { get { return Data_Manager.Instance; } }

    static Panel_Script At(int x, int y)
    {
        return Dm.m_BlockCreate_Manager.m_Panel_Array[x, y];
    }

    static string Shown(int item)
    {
        // Reads the count shown in the current mode's top bar, not PlayerData, so the checks cover
        // the display.
        return MainSceneScript.mode == GameMode.Stage ? Dm.m_TopInfo_Stage.m_ItemCount[item].text : Dm.m_TopInfo_Classic.m_ItemCount[item].text;
    }

    // The store opens for the missing item; one is bought and the item armed / used again.
    static void BuyAndUse(TestWorld w, string item, int index)
    {
        // The index is the item's slot as used by GetItemCount and Shown. The calls here use 0 for
        // shuffle, 1 for delete-2, 3 for add-move and 4 for hammer.
        w.Run("tap Button_Manager." + item);
        Assert.Equal(MENU_STATE.ITEMSTORE, Dm.state);
        w.Run("tap ItemStorePopup.Button_Buy");
        Assert.Equal(1, PlayerData.instance.GetItemCount(index));
        w.Run("tap Button_Manager." + item);
    }

    static string Cell(int x, int y)
    {
        Panel_Script p = At(x, y);
        // Gives strings such as "Wood None None floor -1", or ". floor 0" for an empty cell.
        string s = p == null ? "." : p.cellType + " " + p.attrType2 + " " + p.attrType3;
        return s + " floor " + Dm.m_BGPanel_Manager.m_BG_List[x, y].floor;
    }

    [Fact]
    public void J15_HammerArmsBlocksSwipesAndBreaksTheClickedBlock()
    {
        using (TestWorld w = Stage(1))
        {
            BuyAndUse(w, "Item_Hammer", 4);
            // While the hammer is armed its popup shows and the count still reads 1; it is spent
            // on the hit.
            Assert.True(Dm.m_Button_Manager.m_ItemUsePopup.activeSelf);
            Assert.Equal("1", Shown(4));
            int moves = Dm.m_dragCount;
            Panel_Script two = At(0, 0);
            // An armed hammer blocks swipes: no move is counted, and the same block stays at
            // (0,0).
            w.Run("swipe right");
            Assert.Equal(moves, Dm.m_dragCount);
            Assert.Same(two, At(0, 0));

            // The click breaks that block, closes the popup and spends the hammer. After a second,
            // swipes count moves again.
            w.Run("click cell 0 0");
            Assert.Null(At(0, 0));
            Assert.False(Dm.m_Button_Manager.m_ItemUsePopup.activeSelf);
            Assert.Equal("0", Shown(4));
            w.Run("wait 1");
            w.Run("swipe right");
            Assert.Equal(moves + 1, Dm.m_dragCount);
        }
    }

    [Fact]
    public void J16_ItemStoreSellsForItsPriceAndSendsShortBuyersToTheCoinStore()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap DailyRewardPopup.GetButton");
            w.Run("tap MainSceneScript.Button_Classic");
            // With only the reward's 100 coins, the item store opens for shuffle.
            string screen = w.Run("tap Button_Manager.Item_Shuffle");
            Assert.Contains("window ItemStorePopup: \"100\" \"SHUFFLE\" \"200\"", screen);

            // Too few coins sends the player to the coin store in state STORE and spends nothing.
            w.Run("tap ItemStorePopup.Button_Buy");
            Assert.Equal(MENU_STATE.STORE, Dm.state);
            Assert.True(Dm.m_StorePopup.activeSelf);
            Assert.Equal(100, Dm.m_Coin);

            w.Run("tap Button_Manager.PopupClose StorePopup");
            w.Run("tap Button_Manager.Button_Gold");
            w.Run("tap ItemStorePopup.Button_Buy");
            // The expected 100100 is the reward's 100 plus what Button_Gold adds. The buy spends
            // the setting's price, shows 1 shuffle and closes the store.
            Assert.Equal(100100 - Dm.gameSettingDict["GOLD_ITEM_SHUFFLE"], Dm.m_Coin);
            Assert.Equal("1", Shown(0));
            Assert.False(Dm.m_ItemStorePopup.activeSelf);
        }
    }

    [Fact]
    public void J17_CoinStorePurchasesAnswerUnpaid()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap DailyRewardPopup.GetButton");
            w.Run("tap Button_Manager.Button_Store");
            StorePopup store = TestWorld.Find<StorePopup>();
            Assert.True(store.removeBtn.activeSelf);
            // Each product shows the loading screen, which clears after 2 seconds, and coins stay
            // at 100: no purchase completes.
            foreach (string buy in new[] { "Purchase2500", "Purchase7000", "Purchase20000", "Purchase50000", "Purchase300000", "RemoveAds" })
            {
                w.Run("tap StorePopup." + buy);
                Assert.True(Dm.m_LoadingScreen.activeSelf);
                w.Run("wait 2");
                Assert.False(Dm.m_LoadingScreen.activeSelf);
                Assert.Equal(100, Dm.m_Coin);
            }
        }
    }

    [Fact]
    public void J18_FreeCoinButtonsShowWhileAVideoIsReadyAndPayTheSetting()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap DailyRewardPopup.GetButton");
            // No video is ready at first, so the FreeCoin object is inactive. After 3 seconds both
            // free coin buttons show.
            Assert.StartsWith("no active object", w.Run("click FreeCoin"));
            w.Run("wait 3");
            Button_Manager bm = Dm.m_Button_Manager;
            Assert.True(bm.m_FreeCoin_Obj.activeSelf);
            Assert.True(bm.m_FreeCoinStore_Obj.activeSelf);

            // One video pays GOLD_AD_VIDEO, hides the button and counts one reward video.
            w.Run("click FreeCoin");
            Assert.Equal(100 + Dm.gameSettingDict["GOLD_AD_VIDEO"], Dm.m_Coin);
            Assert.False(bm.m_FreeCoin_Obj.activeSelf);
            Assert.Equal(1, Ads_Manager.Instance().m_RewardVideoCount);
        }
    }

    // ---- The rules the items and stores rest on ----

    // In a stage the item adds the setting's moves to the moves shown; in Classic it is spent.
    [Fact]
    public void AddMoveAddsTheSettingsMoves()
    {
        using (TestWorld w = Stage(4))
        {
            // Moves left are taken before the item is used.
            int left = Dm.m_StageData.moveLimitArray[Dm.stageLevel] - Dm.m_dragCount;
            BuyAndUse(w, "Item_AddMove", 3);
            // With 10 moves left and a setting of 5, for example, the counter reads "15".
            Assert.Equal((left + Dm.gameSettingDict["ITEM_ADD_MOVE"]).ToString(), Dm.m_TopInfo_Stage.stageMissionInfo.moveCnt.text);
            Assert.Equal("0", Shown(3));
        }
        using (TestWorld w = Stage(0))
        {
            // Classic has no move counter; the item is still spent without an error.
            w.Run("tap Button_Manager.Item_AddMove");
            w.Run("tap ItemStorePopup.Button_Buy");
            Assert.DoesNotContain("error", w.Run("tap Button_Manager.Item_AddMove"));
            Assert.Equal("0", Shown(3));
        }
    }

    // Wood refuses for free (stone takes the same branch); a bush loses a layer and the last one
    // goes; vine and leaves peel; a block on a floor breaks and cracks it; a bare floor is lowered.
    [Theory]
    [InlineData(1, 0, 3, "Wood None None floor -1", 1)]
    [InlineData(6, 0, 4, "Bush2 None None floor -1", 0)]
    [InlineData(6, 0, 0, ". floor -1", 0)]
    [InlineData(4, 0, 3, "Normal None None floor -1", 0)]
    [InlineData(4, 3, 0, "Normal None Leave3 floor -1", 0)]
    [InlineData(5, 2, 2, ". floor 0", 0)]
    [InlineData(5, 1, 1, ". floor 1", 0)]
    public void HammerOnEachKind(int stage, int x, int y, string after, int left)
    {
        // after is the Cell string once the hammer lands. left is the hammers owned afterwards: 1
        // means the hit was refused and nothing spent, 0 means the hammer was used.
        using (TestWorld w = Stage(stage))
        {
            BuyAndUse(w, "Item_Hammer", 4);
            w.Run("click cell " + x + " " + y);
            Assert.Equal(after, Cell(x, y));
            // The saved count and the shown count must agree.
            Assert.Equal(left, PlayerData.instance.GetItemCount(4));
            Assert.Equal(left.ToString(), Shown(4));
        }
    }

    // Stage 5: 2, 2, 4 and wood. Delete-2 removes both 2s; then delete-2 (none left) and delete-4
    // (only 4s left) refuse before the count is read: no store opens.
    [Fact]
    public void DeleteTwoThenRefusals()
    {
        using (TestWorld w = Stage(5))
        {
            // On stage 5, delete-2 removes both 2s, at (0,1) and (1,1), and spends the item.
            BuyAndUse(w, "Item_Genarate_2", 1);
            Assert.Null(At(0, 1));
            Assert.Null(At(1, 1));
            Assert.Equal("0", Shown(1));
            // Two seconds later (1,2) holds a block, the 4 checked below.
            w.Run("wait 2");
            Assert.NotNull(At(1, 2));

            // With no 2s left and only 4s, both items are refused before their counts are read, so
            // none opens the store even though none is owned.
            w.Run("tap Button_Manager.Item_Genarate_2");
            w.Run("tap Button_Manager.Item_Genarate_4");
            Assert.Equal(MENU_STATE.NONE, Dm.state);
            Assert.False(Dm.m_ItemStorePopup.activeSelf);
            Assert.Equal(4, At(1, 2).m_BlockNum);
        }
    }

    // Stage 3: the vine keeps its cell (a stone takes the same branch); every other block lands on a free cell.
    [Fact]
    public void ShuffleKeepsTheVineAndMovesTheRestToFreeCells()
    {
        using (TestWorld w = Stage(3))
        {
            // Stones and vine blocks are recorded with their cells before the shuffle.
            Dictionary<Panel_Script, Vector2> kept = new Dictionary<Panel_Script, Vector2>();
            int blocks = Dm.m_BlockCreate_Manager.m_Panel_List.Count;
            foreach (Panel_Script p in Dm.m_BlockCreate_Manager.m_Panel_List)
            {
                if (p.cellType == BlockType.Stone || p.attrType2 == CellType2.Vine)
                {
                    kept[p] = p.Pos;
                }
            }
            // Stage 3 must hold at least one such block, or the kept check below would prove
            // nothing.
            Assert.NotEmpty(kept);

            BuyAndUse(w, "Item_Shuffle", 0);
            Assert.Equal("0", Shown(0));
            int placed = 0;
            for (int x = 0; x < Dm.m_StageData.mapSizeX; x++)
            {
                for (int y = 0; y < Dm.m_StageData.mapSizeY; y++)
                {
                    Panel_Script p = At(x, y);
                    if (p != null)
                    {
                        placed++;
                        // Every block's own Pos must match the array cell it is stored in.
                        Assert.Equal(new Vector2(x, y), p.Pos);
                    }
                }
            }
            // The same count before and after shows that no block was lost or doubled.
            Assert.Equal(blocks, placed);
            foreach (KeyValuePair<Panel_Script, Vector2> k in kept)
            {
                // The kept blocks are the same instances in the same cells.
                Assert.Same(k.Key, At((int)k.Value.x, (int)k.Value.y));
            }
        }
    }

    // The licence check stays in force: a paid purchase still fails the receipt validator.
    [Fact]
    public void PaidReceiptsAreRefusedAndUnlockNothing()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap DailyRewardPopup.GetButton");
            w.Run("tap Button_Manager.Button_Store");
            // TestPays makes purchases come back paid, so only the receipt check stands between
            // the purchase and the content.
            UnityPurchasing.TestPays = true;
            // Standard error is captured to read the validator's message, and the finally block
            // puts it back even if a step throws.
            TextWriter err = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                w.Run("tap StorePopup.Purchase2500");
                w.Run("tap StorePopup.RemoveAds");
                w.Run("wait 2");
            }
            finally
            {
                Console.SetError(err);
            }
            Assert.Contains("Invalid receipt, not unlocking content", log.ToString());
            // Nothing is granted: no coins, no RemoveAds flag, and the remove button stays.
            Assert.False(Dm.m_LoadingScreen.activeSelf);
            Assert.Equal(100, Dm.m_Coin);
            Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds", 0));
            Assert.True(TestWorld.Find<StorePopup>().removeBtn.activeSelf);
        }
    }
}
