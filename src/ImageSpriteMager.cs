using UnityEngine;

//アトラス化した画像からスプライトを取り出すクラス
public class ImageSpriteMager {
    /// <summary>
    /// Returns null when the atlas holds no sprite of that name.
    /// </summary>
    public static Sprite GetSprite(string atlas_path, string sprite_name) {
        foreach (var sprite in Resources.LoadAll<Sprite>(atlas_path)) {
            if (sprite.name == sprite_name) {
                return sprite;
            }
        }
        return null;
    }
}
