/*
 * Loads level sprites from sprite atlases by building atlas paths from a subpack number,
 * difficulty steps DS1 and up, and variant suffixes, then filters, sorts or groups the sprites for
 * each level type. Several loaders call GetCammonSprites once per subpack and use three or four
 * subpacks depending on the current season. The color and halves loaders use one or two subpacks
 * depending on the completed-level count. Name matching strips (Clone) from sprite names before
 * comparing them against the name lists in the stored data models. Bot settings come from an XML
 * list, and the entry used is chosen by level range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Bot;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using UnityEngine;
using static System.IO.File;
using Console = Assets.Scripts.System.Application.Console;

// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels
{
    public class ResourceLevelService
    {
        /// <summary>
        /// Name list used by GetWordSprites to keep only sprites whose base name appears in it.
        /// </summary>
        private DataModelsCoreGameInstaller.NameTexturesModel m_data;
        private DataModelsCoreGameInstaller.NameTexturesSiluetModel m_dataSiluets;
        /// <summary>
        /// This field and the next two hold the Circle, Long and Qudre name lists for the three
        /// transform loaders, one model per sprite family.
        /// </summary>
        private DataModelsCoreGameInstaller.TransformationTexturesModel m_transformationTexturesModel;
        private DataModelsCoreGameInstaller.TransformationColorTexturesModel m_transformationColorTexturesModel;
        private DataModelsCoreGameInstaller.TransformationHalvesTexturesModel m_transformationHalvesTexturesModel;
        /// <summary>
        /// Item and component texture triples resolved by GetAssociationSprites.
        /// </summary>
        private DataModelsCoreGameInstaller.AssociationDataModel m_associationDataModel;
        private FileManager m_fileManager;
        /// <summary>
        /// Turns an atlas path into its list of sprites; every sprite loader below goes through it.
        /// </summary>
        private SpriteAtlasLoaderService m_atlasLoaderService;
        /// <summary>
        /// Series records resolved by GetAssociativeSeriesSprite.
        /// </summary>
        private DataModelsCoreGameInstaller.AssociativeSeriesDataModel m_associativeSeriesDataModel;
        /// <summary>
        /// Supplies the bot_settings XML path read by GetBotSettings.
        /// </summary>
        private FeatureConfigManager m_featureConfigManager;

        /// <summary>
        /// Private, so other classes cannot create instances with new; it only stores the given
        /// models and services for the loaders below.
        /// </summary>
        private ResourceLevelService(DataModelsCoreGameInstaller.NameTexturesModel data,
            DataModelsCoreGameInstaller.NameTexturesSiluetModel nameTexturesSiluetModel,
            DataModelsCoreGameInstaller.TransformationTexturesModel transformationTexturesModel,
            DataModelsCoreGameInstaller.AssociationDataModel associationDataModel,
            FileManager fileManager, SpriteAtlasLoaderService atlasLoaderService,
            DataModelsCoreGameInstaller.AssociativeSeriesDataModel associativeSeriesDataModel,
            DataModelsCoreGameInstaller.TransformationColorTexturesModel transformationColorTexturesModel,
            DataModelsCoreGameInstaller.TransformationHalvesTexturesModel transformationHalvesTexturesModel,
            FeatureConfigManager featureConfigManager
        )
        {
            m_data = data;
            m_dataSiluets = nameTexturesSiluetModel;
            m_transformationTexturesModel = transformationTexturesModel;
            m_associationDataModel = associationDataModel;
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;
            m_atlasLoaderService = atlasLoaderService;
            m_associativeSeriesDataModel = associativeSeriesDataModel;
            m_transformationColorTexturesModel = transformationColorTexturesModel;
            m_transformationHalvesTexturesModel = transformationHalvesTexturesModel;
        }

        /// <summary>
        /// Resources.Load looks the material up under a Resources folder and returns null if
        /// nothing exists at that path; no reference is kept here, so each call loads again.
        /// </summary>
        public Material GetBWMaterial()
        {
            return Resources.Load<Material>("Shaders/BWMaterial");
        }

        /// <summary>
        /// Collects one subpack's sprites for steps DS1 to DS(difikalty-1); group is zero-based and
        /// becomes the one-based subpack number. Each step loads the base and ColoredTrash atlases,
        /// plus NoBW only when isBw is false. Example: group 0, difikalty 3, isBw true loads
        /// Subpack_1_DS1, Subpack_1_DS1_ColoredTrash, Subpack_1_DS2 and Subpack_1_DS2_ColoredTrash.
        /// A difikalty of 1 or less runs no step and returns an empty list.
        /// </summary>
        public List<Sprite> GetCammonSprites(int group, int difikalty, bool isBw)
        {
            var result = new List<Sprite>();
            var result2 = new List<Sprite>();
            var message = "[Dificalty settings] Use sprits atlass Cammon = SubPak_" + (group + 1);
            for (var i = 1; i < difikalty; i++)
            {
                message += "_DS" + i;
                var path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}", group + 1, i);
                // result is reassigned on each step, so only result2 carries the running total
                // across steps.
                result = m_atlasLoaderService.GetSpritesByPath(path);

                path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}_ColoredTrash", group + 1, i);
                result.AddRange(m_atlasLoaderService.GetSpritesByPath(path));

                if (!isBw)
                {
                    path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}_NoBW", group + 1, i);
                    result.AddRange(m_atlasLoaderService.GetSpritesByPath(path));
                }
                result2.AddRange(result);
            }
            // The log shows one _DS suffix per step; for example, group 0 with difikalty 3 logs
            // SubPak_1_DS1_DS2.
            Console.LOG(message);
            return result2;
        }

        /// <summary>
        /// Loads the same three atlases as GetCammonSprites, but walks from ignoreDS up to DS3
        /// inclusive and writes no log. For example, ignoreDS 2 loads DS2 and DS3, and an ignoreDS
        /// of 4 or more returns empty.
        /// </summary>
        public List<Sprite> GetCammonTrashSprites(int group, int ignoreDS, bool isBw)
        {
            var result = new List<Sprite>();
            var result2 = new List<Sprite>();

            for (var i = ignoreDS; i < 4; i++)
            {
                var path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}", group + 1, i);
                result = m_atlasLoaderService.GetSpritesByPath(path);

                path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}_ColoredTrash", group + 1, i);
                result.AddRange(m_atlasLoaderService.GetSpritesByPath(path));

                if (!isBw)
                {
                    path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}_NoBW", group + 1, i);
                    result.AddRange(m_atlasLoaderService.GetSpritesByPath(path));
                }
                result2.AddRange(result);
            }
            return result2;
        }

        public List<Sprite> GetWordSprites(int group, int difikalty, bool isBw)
        {
            var result = new List<Sprite>();
            // Three subpacks while CurrentSeason is below 2, otherwise four; GetCollorTrashSprites
            // and GetTranformSprits use the same rule.
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason < 2 ? 3 : 4;
            for (var i = 0; i < count; i++)
            {
                var cammonSprites = GetCammonSprites(i, difikalty, isBw);
                for (var j = 0; j < cammonSprites.Count; j++)
                {
                    // The base name strips (Clone) and then keeps only the text before the first
                    // space, so Apple (Clone) is looked up as Apple. Each GetCammonSprites call
                    // above also writes its own log line.
                    if (m_data.NameTextures.Contains(cammonSprites[j].name.Replace("(Clone)", "").Split(' ')[0]))
                    {
                        result.Add(cammonSprites[j]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads halves atlases for DS1 to DS(difikalty-1). Only subpack 1 is used while fewer than
        /// 73 levels are complete, and subpacks 1 and 2 from 73 on. Example: 72 completed levels
        /// with difikalty 4 loads Subpack_1 DS1 to DS3 only. The result is sorted by sprite name.
        /// </summary>
        public List<Sprite> GetHalvesSprites(int group, int difikalty)
        {
            List<Sprite> result_1 = new List<Sprite>();
            List<Sprite> result_2 = new List<Sprite>();
            var message = "[Dificalty settings] Use sprits atlass Halves = ";
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 73 ? 1 : 2;
            for (var i2 = 0; i2 < count; i2++)
            {
                message += "SubPuk_" + (i2 + 1);
                for (var i = 1; i < difikalty; i++)
                {
                    message += "_DS" + i;
                    var path = string.Format("SpriteAtlases/Tools/Tools_Halfs_Subpack_{0}_DS{1}", i2 + 1, i);
                    result_1 = m_atlasLoaderService.GetSpritesByPath(path);
                    result_2.AddRange(result_1);
                }
            }
            // OrderBy is stable, so sprites with equal names keep their load order while
            // everything else is ordered by name.
            result_2 = result_2.OrderBy(it => it.name).ToList();
            Console.LOG(message);
            return result_2;
        }

        /// <summary>
        /// Uses the same scheme as GetHalvesSprites with the Colored atlases. With 73 or more
        /// completed levels, subpacks 1 and 2 are each loaded for DS1 to DS(difikalty-1), and the
        /// result is sorted by name.
        /// </summary>
        public List<Sprite> GetCollorSprites(int group, int difikalty)
        {
            List<Sprite> result_1;
            var result_2 = new List<Sprite>();
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 73 ? 1 : 2;
            var message = "[Dificalty settings] Use sprits atlass Color = ";
            for (var i2 = 0; i2 < count; i2++)
            {
                message += "SubPak - " + (i2 + 1);
                for (var i = 1; i < difikalty; i++)
                {
                    message += "_DS" + i;
                    var path = string.Format("SpriteAtlases/Tools/Tools_Colored_Subpack_{0}_DS{1}", i2 + 1, i);
                    result_1 = m_atlasLoaderService.GetSpritesByPath(path);
                    result_2.AddRange(result_1);
                }
            }
            result_2 = result_2.OrderBy(it => it.name).ToList();
            Console.LOG(message);
            return result_2;
        }
        /// <summary>
        /// Loads only the ColoredTrash atlases of the common subpacks, three or four by season, for
        /// DS1 to DS(difikalty-1), then sorts them by name; no log line is written.
        /// </summary>
        public List<Sprite> GetCollorTrashSprites(int group, int difikalty)
        {
            List<Sprite> result_1;
            var result_2 = new List<Sprite>();
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason < 2 ? 3 : 4;
            for (var i2 = 0; i2 < count; i2++)
            {
                for (var i = 1; i < difikalty; i++)
                {
                    var path = string.Format("SpriteAtlases/Tools/Tools_Common_Subpack_{0}_DS{1}_ColoredTrash", i2 + 1, i);
                    result_1 = m_atlasLoaderService.GetSpritesByPath(path);
                    result_2.AddRange(result_1);
                }
            }
            result_2 = result_2.OrderBy(it => it.name).ToList();
            return result_2;
        }

        /// <summary>
        /// Splits common sprites into buckets keyed Circle, Long, Qudre and Faick. The pool is
        /// three or four subpacks at DS1 to DS3 with the NoBW atlases included.
        /// </summary>
        public Dictionary<string, List<Sprite>> GetTranformSprits(int difikalty)
        {
            var result = new Dictionary<string, List<Sprite>>();
            var result_2 = new List<Sprite>();
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason < 2 ? 3 : 4;
            for (var i = 0; i < count; i++)
            {
                var cammonSprites = GetCammonSprites(i, 4, false);
                result_2.AddRange(cammonSprites);
            }

            result.Add("Circle", new List<Sprite>());
            Sprite spriteTrue;
            // For each listed name, the first pool sprite with that name moves into the bucket,
            // and names with no match are skipped. Because a matched sprite leaves the pool, a
            // name listed under two buckets fills only the earlier one, unless the pool holds
            // another sprite with that name.
            for (var i = 0; i < m_transformationTexturesModel.CircleTextures.Count; i++)
            {
                spriteTrue = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationTexturesModel.CircleTextures[i]);
                if (spriteTrue != null)
                {
                    result["Circle"].Add(spriteTrue);
                    result_2.Remove(spriteTrue);
                }
            }

            result.Add("Long", new List<Sprite>());
            Sprite spriteTrue_2;
            for (var i = 0; i < m_transformationTexturesModel.LongTextures.Count; i++)
            {
                spriteTrue_2 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationTexturesModel.LongTextures[i]);
                if (spriteTrue_2 != null)
                {
                    result["Long"].Add(spriteTrue_2);
                    result_2.Remove(spriteTrue_2);
                }
            }

            result.Add("Qudre", new List<Sprite>());
            Sprite spriteTrue_3;
            for (var i = 0; i < m_transformationTexturesModel.QudreTextures.Count; i++)
            {
                spriteTrue_3 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationTexturesModel.QudreTextures[i]);
                if (spriteTrue_3 != null)
                {
                    result["Qudre"].Add(spriteTrue_3);
                    result_2.Remove(spriteTrue_3);
                }
            }

            // Whatever no bucket claimed goes under Faick, so all four keys are always present,
            // possibly with empty lists.
            result.Add("Faick", result_2);
            return result;
        }

        /// <summary>
        /// Buckets the same way as GetTranformSprits, but the pool is the sorted Colored sprites
        /// for DS1 to DS3 and the name lists come from the color model.
        /// </summary>
        public Dictionary<string, List<Sprite>> GetTranformColorSprits(int difikalty)
        {
            var result = new Dictionary<string, List<Sprite>>();
            var result_2 = new List<Sprite>();
            var collorSprites = GetCollorSprites(1, 4);
            result_2.AddRange(collorSprites);


            result.Add("Circle", new List<Sprite>());
            Sprite spriteTrue;
            for (var i = 0; i < m_transformationColorTexturesModel.CircleTextures.Count; i++)
            {
                spriteTrue = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationColorTexturesModel.CircleTextures[i]);

                if (spriteTrue != null)
                {
                    result["Circle"].Add(spriteTrue);
                    result_2.Remove(spriteTrue);
                }

            }

            result.Add("Long", new List<Sprite>());
            Sprite spriteTrue_2;
            for (var i = 0; i < m_transformationColorTexturesModel.LongTextures.Count; i++)
            {
                spriteTrue_2 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationColorTexturesModel.LongTextures[i]);
                if (spriteTrue_2 != null)
                {
                    result["Long"].Add(spriteTrue_2);
                    result_2.Remove(spriteTrue_2);
                }
            }

            result.Add("Qudre", new List<Sprite>());
            Sprite spriteTrue_3;
            for (var i = 0; i < m_transformationColorTexturesModel.QudreTextures.Count; i++)
            {
                spriteTrue_3 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationColorTexturesModel.QudreTextures[i]);
                if (spriteTrue_3 != null)
                {
                    result["Qudre"].Add(spriteTrue_3);
                    result_2.Remove(spriteTrue_3);
                }
            }

            result.Add("Faick", result_2);
            return result;
        }

        /// <summary>
        /// Buckets the same way over the sorted halves sprites for DS1 to DS3, using the halves
        /// model's name lists.
        /// </summary>
        public Dictionary<string, List<Sprite>> GetTranformHalvtsSprits(int difikalty)
        {
            var result = new Dictionary<string, List<Sprite>>();
            var result_2 = new List<Sprite>();
            var halvesSprites = GetHalvesSprites(1, 4);
            result_2.AddRange(halvesSprites);


            result.Add("Circle", new List<Sprite>());
            Sprite spriteTrue;
            for (var i = 0; i < m_transformationHalvesTexturesModel.CircleTextures.Count; i++)
            {
                spriteTrue = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationHalvesTexturesModel.CircleTextures[i]);
                if (spriteTrue != null)
                {
                    result["Circle"].Add(spriteTrue);
                    result_2.Remove(spriteTrue);
                }
            }

            result.Add("Long", new List<Sprite>());
            Sprite spriteTrue_2;
            for (var i = 0; i < m_transformationHalvesTexturesModel.LongTextures.Count; i++)
            {
                spriteTrue_2 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationHalvesTexturesModel.LongTextures[i]);
                if (spriteTrue_2 != null)
                {
                    result["Long"].Add(spriteTrue_2);
                    result_2.Remove(spriteTrue_2);
                }
            }

            result.Add("Qudre", new List<Sprite>());
            Sprite spriteTrue_3;
            for (var i = 0; i < m_transformationHalvesTexturesModel.QudreTextures.Count; i++)
            {
                spriteTrue_3 = result_2.Find(it => it.name.Replace("(Clone)", "") == m_transformationHalvesTexturesModel.QudreTextures[i]);
                if (spriteTrue_3 != null)
                {
                    result["Qudre"].Add(spriteTrue_3);
                    result_2.Remove(spriteTrue_3);
                }
            }

            result.Add("Faick", result_2);
            return result;
        }

        /// <summary>
        /// Maps each association's item sprite to its two component sprites. The pool searched is
        /// all four common subpacks at DS1 to DS3, with NoBW included, plus the Colored sprites;
        /// the common subpack count is fixed at four here rather than chosen by season.
        /// </summary>
        public Dictionary<Sprite, List<Sprite>> GetAssociationSprites()
        {
            var result = new Dictionary<Sprite, List<Sprite>>();
            var result_2 = new List<Sprite>();
            List<Sprite> sprites;
            {
                var count = 4;
                for (var i = 0; i < count; i++)
                {
                    var cammonSprites = GetCammonSprites(i, 4, false);
                    result_2.AddRange(cammonSprites);
                }
                sprites = GetCollorSprites(0, 4);
                result_2.AddRange(sprites);
            }
            using (var enumerator = m_associationDataModel.AssociationItemDataModels.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Find returns the first matching sprite, so a name that occurs more than once
                    // in the pool resolves to the earliest loaded one.
                    var sprite = result_2.Find(it => it.name.Replace("(Clone)", "") == item.ItemTextureName);
                    var list = new List<Sprite>();
                    var sprite_1 = result_2.Find(it => it.name.Replace("(Clone)", "") == item.CommponentTextureName_1);
                    var sprite_2 = result_2.Find(it => it.name.Replace("(Clone)", "") == item.CommponentTextureName_2);
                    list.Add(sprite_1);
                    list.Add(sprite_2);
                    // An entry with any unresolved name is dropped. Dictionary.Add throws
                    // ArgumentException if two entries resolve to the same item sprite, so item
                    // textures must differ across entries.
                    if ((sprite != null) && (sprite_1 != null) && (sprite_2 != null))
                    {
                        result.Add(sprite, list);
                    }
                }

            return result;
        }

        /// <summary>
        /// Resolves each series' texture names into sprites and returns them keyed by
        /// IndexTrueItem. A final pair keyed -88 holds the common sprites that no resolved name
        /// took.
        /// </summary>
        public List<KeyValuePair<int, List<Sprite>>> GetAssociativeSeriesSprite()
        {
            var result = new List<KeyValuePair<int, List<Sprite>>>();
            var spriteTrue = new List<Sprite>();
            var sprites = new List<Sprite>();
            {
                var count = 4;
                for (var i = 0; i < count; i++)
                {
                    var cammonSprites = GetCammonSprites(i, 4, false);
                    spriteTrue.AddRange(cammonSprites);
                }
                // sprites is filled before the Colored sprites are added, so the leftover list
                // holds common sprites only, while lookups search both.
                sprites.AddRange(spriteTrue);
                var collorSprites = GetCollorSprites(0, 4);
                spriteTrue.AddRange(collorSprites);
            }

            foreach (var item in m_associativeSeriesDataModel.AssociativeSeriesItemDataModels)
            {
                var list = new List<Sprite>();
                var flag = true;
                foreach (var nameTexture in item.TexturesNames)
                {
                    // A missing name sets flag to false and ends that series. Sprites already
                    // removed from the leftover list for that series stay removed. A series with
                    // no names keeps flag true and yields an empty list.
                    var sprite = spriteTrue.Find(it => it.name.Replace("(Clone)", "") == nameTexture);
                    flag = true;
                    if (sprite == null)
                    {
                        flag = false;
                        break;
                    }
                    list.Add(sprite);
                    sprites.Remove(sprite);
                }

                if (flag)
                {
                    result.Add(new KeyValuePair<int, List<Sprite>>(item.IndexTrueItem, list));
                }
            }

            // Appended after every series, so it is always the last element, even when no series
            // resolved.
            result.Add(new KeyValuePair<int, List<Sprite>>(-88, sprites));
            return result;
        }

        /// <summary>
        /// Reads the bot settings list and returns the first entry whose LevelMin to LevelMax
        /// range, inclusive at both ends, contains the level number. For example, with entries 1 to
        /// 10 and 5 to 20, level 7 returns the 1 to 10 entry. Returns null when the list is empty
        /// or no range matches.
        /// </summary>
        public BotSettingsModel GetBotSettings(LevelModel levelModel)
        {
            BotSettingsModel result = null;
            List<BotSettingsModel> fromXmlByPath = new List<BotSettingsModel>();
            string filePath = m_featureConfigManager.GetFileXmlPath("bot_settings", false);

            // Exists is File.Exists through the static import; when the file exists, the read is
            // wrapped in try and catch.
            if(Exists(filePath))
            {
                Debug.Log("[ResourceBotSettings] persistentDataPath  = " + filePath);
                try 
                {
                    fromXmlByPath = m_fileManager.ReadXMLBotSettingsModel(filePath);
                

                }
                catch
                {
                    Delete(filePath);
                    fromXmlByPath = m_fileManager.ReadXMLBotSettingsModel(m_featureConfigManager.GetFileXmlPath("bot_settings", false));
                }
                    

            }
            else 
            {
                Debug.Log("[ResourceBotSettings] NOT persistentDataPath");
                fromXmlByPath = m_fileManager.ReadXMLBotSettingsModel(m_featureConfigManager.GetFileXmlPath("bot_settings", false));
            }

            // With an empty list this check is skipped and result stays null.
            if (fromXmlByPath.Count > 0)
            {
                result = fromXmlByPath.Find(it => levelModel.LevelNumber >= it.LevelMin && levelModel.LevelNumber <= it.LevelMax);
            }
            return result;
        }
    }
}
