/*
 * Shared integer codes and tuning values for blaster training: movement types and phases, lane
 * positions, scale and vertical offset steps, a speed table, difficulty levels, horizontal
 * positions and target kinds.
 */
using UnityEngine;

namespace FenneFen.Minigames.BlasterTraining
{
    //i felt like this class would look cleaner
    public static class Constants
    {

        /// <summary>
        /// Codes in different groups reuse the same numbers, so a value only has meaning next to
        /// the field that stores it.
        /// </summary>
        public const int SLIDE = 0;
        public const int POPUP = 1;
        public const int PEAK = 2;
        public const int MOVING = 0;
        public const int RETURNING = 1;
        public const int LEFT = 0;
        public const int RIGHT = 1;
        public const int MID_LEFT = 2;
        public const int MID = 3;
        public const int MID_RIGHT = 4;

        /// <summary>
        /// The scales shrink from SCALE0 to SCALE5, and Y1 to Y5 rise toward zero.
        /// </summary>
        public const float SCALE0 = 1.05f;
        public const float SCALE1 = .9f;
        public const float SCALE2 = .68f;
        public const float SCALE3 = .45f;
        public const float SCALE4 = .35f;
        public const float SCALE5 = .25f;
        public const float Y1 = -113;
        public const float Y2 = -80;
        public const float Y3 = -60;
        public const float Y4 = -50;
        public const float Y5 = -43;
        /// <summary>
        /// SPEEDS is a static array, not a constant, so any caller can change its elements at
        /// runtime.
        /// </summary>
        public static int[] SPEEDS = { 50, 60, 80, 100, 120, 140, 160, 180, 200 };
        public const int EASY = 0;
        public const int MEDIUM = 1;
        public const int HARD = 2;
        public const float LEFT_X = -400f;
        public const float RIGHT_X = 400f;
        public const float CLEFT_X = 100f;
        public const float CMID_LEFT_X = 100f;
        public const float CMID_X = 100f;
        public const float CMID_RIGHT_X = 500f;
        public const float CRIGHT_X = 100f;

        /// <summary>
        /// Target kind codes, numbered 0 to 3.
        /// </summary>
        public const int B1 = 0;
        public const int B2 = 1;
        public const int CLONE = 2;
        public const int JEDI = 3;
    }
}
