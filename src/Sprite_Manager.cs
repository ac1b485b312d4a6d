/*
 * Holds the characters' part sprites, one array per part, each indexed by the number's slot. Awake
 * publishes the instance and makes sure each array has at least 14 entries, loading them from
 * Resources when an array is null or short. The getters map a block number to its slot and return
 * that part.
 */
using UnityEngine;

// The characters' art by number (index 0..11 for 2..4096, 12 and 13 for 10000 and 10002).
// Arrays left short are filled from Resources (blank placeholder art here).
public class Sprite_Manager : MonoBehaviour
{
    public static Sprite_Manager Instance;

    public Sprite[] Face;
    public Sprite[] Body;
    public Sprite[] Face_Hidden;
    public Sprite[] Body_Hidden;
    public Sprite[] Eye_Normal;
    public Sprite[] Eye_Close;
    public Sprite[] Eye_Smile;
    public Sprite[] Eye_Surprise;
    public Sprite[] Eye_Heart;
    public Sprite[] Mouth_Normal;
    public Sprite[] Mouth_Smile;
    public Sprite[] Mouth_Surprise;
    public Sprite[] Number;

    private void Awake()
    {
        Instance = this;
        Face = Fill(Face, "Face");
        Body = Fill(Body, "Body");
        Face_Hidden = Fill(Face_Hidden, "Face_Hidden");
        Body_Hidden = Fill(Body_Hidden, "Body_Hidden");
        Eye_Normal = Fill(Eye_Normal, "Eye_Normal");
        Eye_Close = Fill(Eye_Close, "Eye_Close");
        Eye_Smile = Fill(Eye_Smile, "Eye_Smile");
        Eye_Surprise = Fill(Eye_Surprise, "Eye_Surprise");
        Eye_Heart = Fill(Eye_Heart, "Eye_Heart");
        Mouth_Normal = Fill(Mouth_Normal, "Mouth_Normal");
        Mouth_Smile = Fill(Mouth_Smile, "Mouth_Smile");
        Mouth_Surprise = Fill(Mouth_Surprise, "Mouth_Surprise");
        Number = Fill(Number, "Number");
    }

    private Sprite[] Fill(Sprite[] sprites, string name)
    {
        // An array of 14 or more entries is kept as it is, even with empty entries; a shorter one
        // is replaced whole, so any sprites it held are dropped.
        if (sprites != null && sprites.Length >= 14)
        {
            return sprites;
        }
        Sprite[] filled = new Sprite[14];
        for (int i = 0; i < filled.Length; i++)
        {
            // Paths run from Sprites/Face_0 to Sprites/Face_13, and so on for each part; an asset
            // that is not found leaves its entry null.
            filled[i] = Resources.Load<Sprite>("Sprites/" + name + "_" + i);
        }
        return filled;
    }

    private int Index(int blockNum)
    {
        for (int i = 0; i < 12; i++)
        {
            // 2 << i gives 2, 4, 8 up to 4096 for i = 0 to 11; for example 64 is 2 << 5, slot 5.
            if ((2 << i) == blockNum) return i;
        }
        // Any other number falls back to slot 0, the art of 2, rather than failing.
        return blockNum == 10000 ? 12 : blockNum == 10002 ? 13 : 0;
    }

    /// <summary>
    /// A getter returns null where its entry could not be loaded.
    /// </summary>
    public Sprite Get_Face_Hidden(int blockNum) { return Face_Hidden[Index(blockNum)]; }
    public Sprite Get_Body_Hidden(int blockNum) { return Body_Hidden[Index(blockNum)]; }
    public Sprite Get_Eye_Normal(int blockNum) { return Eye_Normal[Index(blockNum)]; }
    public Sprite Get_Eye_Close(int blockNum) { return Eye_Close[Index(blockNum)]; }
    public Sprite Get_Eye_Smile(int blockNum) { return Eye_Smile[Index(blockNum)]; }
    public Sprite Get_Eye_Surprise(int blockNum) { return Eye_Surprise[Index(blockNum)]; }
    public Sprite Get_Eye_Heart(int blockNum) { return Eye_Heart[Index(blockNum)]; }
    public Sprite Get_Mouth_Normal(int blockNum) { return Mouth_Normal[Index(blockNum)]; }
    public Sprite Get_Mouth_Smile(int blockNum) { return Mouth_Smile[Index(blockNum)]; }
    public Sprite Get_Mouth_Surprise(int blockNum) { return Mouth_Surprise[Index(blockNum)]; }
    public Sprite Get_Number(int blockNum) { return Number[Index(blockNum)]; }
}
