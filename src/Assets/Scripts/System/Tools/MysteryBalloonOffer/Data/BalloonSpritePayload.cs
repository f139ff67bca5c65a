/*
 * Pairs a balloon's main sprite with its question-mark sprite as one read-only value; the colour
 * controller returns it and the popup applies both.
 */
using UnityEngine;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public struct BalloonSpritePayload
    {
        public readonly Sprite MainImage;
        public readonly Sprite QuestionImage;

        public BalloonSpritePayload(Sprite mainImage, Sprite questionImage)
        {
            MainImage = mainImage;
            QuestionImage = questionImage;
        }
    }
}
