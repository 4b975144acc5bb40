/*
 * Loads each sprite sheet from Resources on first request and caches it, by path, in one lazily
 * created shared instance, as a map from sprite name to sprite. The two-argument lookup goes
 * through that sheet cache and, when the name is missing, falls back to loading the single sprite
 * and storing the result in the same map, so later calls reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// Sprite atlases from Resources, loaded once and kept by sprite name.
    /// </summary>
    public class PPTextureManage
    {
        private static PPTextureManage instance;
        private Dictionary<string, Dictionary<string, Sprite>> atlasDic = new Dictionary<string, Dictionary<string, Sprite>>();

        public static PPTextureManage getInstance()
        {
            if (instance == null)
            {
                instance = new PPTextureManage();
            }
            return instance;
        }

        public Dictionary<string, Sprite> LoadAtlasSprite(string atlasPath)
        {
            Dictionary<string, Sprite> atlas;
            // A path with no sprites still caches an empty map, so Resources.LoadAll runs once per
            // path even when it finds nothing.
            if (!atlasDic.TryGetValue(atlasPath, out atlas))
            {
                atlas = new Dictionary<string, Sprite>();
                foreach (Sprite sprite in Resources.LoadAll<Sprite>(atlasPath))
                {
                    // Sprites that share a name overwrite each other, and the one loaded last is
                    // kept.
                    atlas[sprite.name] = sprite;
                }
                atlasDic.Add(atlasPath, atlas);
            }
            return atlas;
        }

        /// <summary>
        /// A sprite the atlas lacks is loaded on its own from atlasName/spriteName and kept with
        /// the atlas.
        /// </summary>
        public Sprite LoadAtlasSprite(string atlasName, string spriteName)
        {
            Dictionary<string, Sprite> atlas = LoadAtlasSprite(atlasName);
            Sprite sprite;
            // A null stored by an earlier failed load is not trusted, so a missing sprite goes
            // back to Resources.Load on every call.
            if (!atlas.TryGetValue(spriteName, out sprite) || sprite == null)
            {
                sprite = Resources.Load<Sprite>(atlasName + "/" + spriteName);
                atlas[spriteName] = sprite;
            }
            return sprite;
        }
    }
}
