/*
 * Chooses the colour and the screen side for the next mystery balloon and loads its two sprites.
 * The current colour, previous colour and previous spawn position are all kept in the progress
 * controller. This class only reads and writes them there. PrepareNextColor sets the current
 * colour, and GetNextBalloonSprite then loads the sprites for that colour. Call them in that order
 * so the sprites match the newly picked colour.
 */
using System;
using System.Linq;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;
using Random = System.Random;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation
{
    public sealed class MysteryBalloonColorController : IMysteryBalloonColorController
    {
        /// <summary>
        /// Resources path of the SpriteAtlas that every sprite name below is looked up in.
        /// </summary>
        private const string SPRITE_ATLAS_PATH = "SpriteAtlases/UI/Complete_Elements/Flying_Balloon";
        
        /// <summary>
        /// Each colour has a balloon sprite and a question-mark sprite. These strings must match
        /// the atlas entry names exactly, or GetNextBalloonSprite logs an error and returns
        /// default.
        /// </summary>
        private const string BALLOON_RED = "balloon_red";
        private const string BALLOON_RED_QUESTION = "red_balloon_question";
        private const string BALLOON_ORANGE = "balloon_orange";
        private const string BALLOON_ORANGE_QUESTION = "orange_balloon_question";
        private const string BALLOON_BLUE = "balloon_blue";
        private const string BALLOON_BLUE_QUESTION = "blue_ballon_question";
        private const string BALLOON_PURPLE = "balloon_purple";
        private const string BALLOON_PURPLE_QUESTION = "purple_balloon_question";
        private const string BALLOON_GREEN = "balloon_green";
        private const string BALLOON_GREEN_QUESTION = "green_balloon_question";
        
        private readonly IMysteryBalloonProgressController m_progressController;

        /// <summary>
        /// Used only for the colour pick. Spawn positions use UnityEngine.Random instead.
        /// </summary>
        Random m_random = new Random();
        
        public MysteryBalloonColorController(IMysteryBalloonProgressController progressController)
        {
            m_progressController = progressController;
        }

        /// <summary>
        /// Moves the current colour into the previous slot, then picks uniformly from every enum
        /// value except that one, so the same colour never comes twice in a row. For example, if
        /// the enum held only the five colours mapped below and the previous colour was Blue, one
        /// of the remaining four is picked. Both setters save progress immediately.
        /// </summary>
        public void PrepareNextColor()
        {
            m_progressController.SetPreviousBalloonColor(m_progressController.GetCurrentBalloonColor());

            var availableColors = Enum.GetValues(typeof(MysteryBalloonColorType))
                .Cast<MysteryBalloonColorType>()
                .ToList();
            availableColors.Remove(m_progressController.GetPreviousBalloonColor());

            // This is reached only when the enum has no value other than the previous colour.
            if (!availableColors.Any())
            {
                throw new InvalidOperationException("No valid colors left to choose from.");
            }

            // Next(count) returns 0 to count-1, so every index in the list is valid.
            var randomIndex = m_random.Next(availableColors.Count);
            m_progressController.SetCurrentBalloonColor(availableColors[randomIndex]);
        }

        /// <summary>
        /// Resolves both sprite names from the current colour and loads the atlas asynchronously.
        /// It returns default after logging an error if the atlas or either sprite is missing.
        /// </summary>
        public async UniTask<BalloonSpritePayload> GetNextBalloonSprite()
        {
            var currentColor = m_progressController.GetCurrentBalloonColor();
        
            // An unmapped colour throws ArgumentOutOfRangeException here, before any loading
            // starts.
            var colorOfferName = ParseCurrentColorName(currentColor);
            var colorQuestionName = ParseCurrentQuestionName(currentColor);
            
            var requestAtlas = await Resources.LoadAsync<SpriteAtlas>(SPRITE_ATLAS_PATH);
            
            if (requestAtlas is not SpriteAtlas spriteAtlas)
            {
                Debug.LogError($"Failed to load SpriteAtlas at path: {SPRITE_ATLAS_PATH}");
                return default;
            }

            var offerSprite = spriteAtlas.GetSprite(colorOfferName);
            var questionSprite = spriteAtlas.GetSprite(colorQuestionName);
            
            if (offerSprite == null)
            {
                Debug.LogError($"Sprite '{colorOfferName}' not found in atlas");
                return default;
            }
            
            if (questionSprite == null)
            {
                Debug.LogError($"Sprite '{colorQuestionName}' not found in atlas");
                return default;
            }
            
            // Runs only on the success path; the early returns above skip this unload.
            Resources.UnloadAsset(spriteAtlas);

            return new BalloonSpritePayload(offerSprite, questionSprite);
        }
        
        /// <summary>
        /// Alternates the balloon between screen sides. After a left position it picks TopRight or
        /// BottomRight, and after a right position it picks TopLeft or BottomLeft. The pick is
        /// stored as the new previous position. That setter does not save, so it stays in memory
        /// until some other change triggers a save.
        /// </summary>
        public MysteryBalloonSpawnPosition GetNextSpawnPosition()
        {
            var availablePositions = new global::System.Collections.Generic.List<MysteryBalloonSpawnPosition>();
            var previousPosition = m_progressController.GetPreviousBalloonSpawnPosition();

            switch (previousPosition)
            {
                case MysteryBalloonSpawnPosition.TopLeft:
                case MysteryBalloonSpawnPosition.BottomLeft:
                    availablePositions.Add(MysteryBalloonSpawnPosition.TopRight);
                    availablePositions.Add(MysteryBalloonSpawnPosition.BottomRight);
                    break;
                case MysteryBalloonSpawnPosition.TopRight:
                case MysteryBalloonSpawnPosition.BottomRight:
                    availablePositions.Add(MysteryBalloonSpawnPosition.TopLeft);
                    availablePositions.Add(MysteryBalloonSpawnPosition.BottomLeft);
                    break;
            }

            // The int overload of Range excludes the maximum, so the index is 0 or 1. If the
            // previous position matches no case, the list is empty and indexing it throws
            // ArgumentOutOfRangeException.
            var randomIndex = UnityEngine.Random.Range(0, availablePositions.Count);
            var nextPosition = availablePositions[randomIndex];
            
            m_progressController.SetPreviousBalloonSpawnPosition(nextPosition);

            return nextPosition;
        }

        private string ParseCurrentColorName(MysteryBalloonColorType type)
        {
            // Yellow maps to the orange sprite names.
            return type switch
            {
                MysteryBalloonColorType.Red => BALLOON_RED,
                MysteryBalloonColorType.Yellow => BALLOON_ORANGE,
                MysteryBalloonColorType.Blue => BALLOON_BLUE,
                MysteryBalloonColorType.Purple => BALLOON_PURPLE,
                MysteryBalloonColorType.Green => BALLOON_GREEN,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
        
        private string ParseCurrentQuestionName(MysteryBalloonColorType type)
        {
            // Same colour-to-name pairing as ParseCurrentColorName, for the question-mark sprites.
            return type switch
            {
                MysteryBalloonColorType.Red => BALLOON_RED_QUESTION,
                MysteryBalloonColorType.Yellow => BALLOON_ORANGE_QUESTION,
                MysteryBalloonColorType.Blue => BALLOON_BLUE_QUESTION,
                MysteryBalloonColorType.Green => BALLOON_GREEN_QUESTION,
                MysteryBalloonColorType.Purple => BALLOON_PURPLE_QUESTION,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
