/*
 * Loads every sprite under Resources/Icons once at init and keys it by its name parsed as an
 * integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteDatabase : Singleton<SpriteDatabase> {
  
    public Dictionary<int, Sprite> Sprites = new Dictionary<int, Sprite>();

    private static readonly bool DebugVerbose = false;
    private static readonly string SpriteDatabasePath = "Icons";
    public static readonly int HoverIconIDGap = 100;
    public static readonly int IconIDGap = 300;
    public static readonly int UnitIconIDGap = 800;
    public static readonly int NumbersIconIDGap = 500;

    protected override void Init() {
        base.Init();
        Sprite[] sprites = Resources.LoadAll<Sprite>(SpriteDatabasePath);

        // DebugVerbose is false, so an empty folder passes silently.
        if (sprites.Length == 0 && DebugVerbose) {
            Debug.LogWarning("No sprite found for SpriteDatabase !");
        }

        for (int i = 0; i < sprites.Length; i++) {
            int id = -1;
            // A sprite named "305" goes under key 305, while "sword" is skipped. Names that parse
            // to the same number, such as "07" and "7", make Add throw.
            if (int.TryParse(sprites[i].name, out id)) {
                Sprites.Add(id, sprites[i]);
                if (DebugVerbose) {
                    Debug.LogWarning("Sprite " + sprites[i].name + " loaded !");
                }
            }else if (DebugVerbose) {
                Debug.LogWarning("Sprite " + sprites[i].name + " not recognized as an ID. Was not loaded in Sprite Database.");
            }
        }
    }
}
