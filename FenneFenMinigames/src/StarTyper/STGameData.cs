/*
 * Holds the per-difficulty tuning values, the static word and key lists and the play-field bounds
 * for the typing game. The getEasy, getMedium and getHard factories each build a fresh instance
 * whose key set stacks the harder key rows onto the easier ones. The spawner reads the spawn
 * timing and key set from that instance, and the boss ship reads its descent speed and takes its
 * words through selectRandomBossWord. When a word repeats, the boss calls getNextWord with the
 * returned index, so both methods must pick the same array for a given Difficulty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenneFen.Minigames.StarTyper
{
    /// <summary>
    /// Per-difficulty tuning plus word and key lists; harder levels add keys on top of the easier
    /// sets.
    /// </summary>
    public class STGameData
    {
        public const int MAX_STAGES_PER_GAME = 20;
        public const int SECOND_PER_STAGE = 30;

        /// <summary>
        /// Entries are uppercase, and the boss compares each typed character directly against them,
        /// so only an uppercase character advances a word.
        /// </summary>
        public static readonly string[] EASY_WORDS = { "JEDI", "SITH", "JAWA", "HUTT", "YODA", "MACE", "TANO", "REX", "CODY", "NUTE", "ORN", "CATO", "ZIRO", "GREE", "BLY", "BANE", "BOBA", "FETT", "PLO", "DURD" };
        public static readonly string[] NORMAL_WORDS = { "ANAKIN", "AHSOKA", "TAMBOR", "GUNRAY", "SECURA", "PADME", "DOOKU", "WINDU", "SATINE", "RODIA", "KENOBI", "RYLOTH", "DORIN", "NABOO", "FISTO", "JANGO", "BINKS" };
        public static readonly string[] HARD_WORDS = { "MARIDUN", "VENATOR", "KAMINO", "FELUCIA", "BESPIN", "VENTRESS", "CORUSCANT", "MUSTAFAR", "GRIEVOUS", "SKYWALKER", "TATOOINE", "LUMINARA", "LOATHSOM", "YULAREN", "GEONOSIS", "PALPATINE", "MANDALORE", "DAGOBAH" };        

        /// <summary>
        /// Nine keys for easy, ten more for medium and seven more for hard, so the three sets
        /// together hold 26 keys with no key in two rows.
        /// </summary>
        public static readonly KeyCode[] EASY_KEYS = { KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.J, KeyCode.K, KeyCode.L };
        public static readonly KeyCode[] MEDIUM_KEYS = { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P };
        public static readonly KeyCode[] HARD_KEYS = { KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.N, KeyCode.M };

        /// <summary>
        /// In seconds: the spawner compares it with a counter that it advances by Time.deltaTime.
        /// </summary>
        public int BossSpawnFrequency { get; set; }
        /// <summary>
        /// In local units per second, because the boss multiplies it by Time.deltaTime each frame.
        /// </summary>
        public float EnemySpeed { get; set; }        // vertical speed        
        public float EnemySpeedIncrementPerStage { get; set; }

        public int PlayerLives { get; set; }
        public int ScorePerLetter { get; set; }
        public int ScorePerWord { get; set; }

        public int SpawnFreqDecrementPerStageMS { get; set; }
        /// <summary>
        /// In milliseconds; the spawner subtracts its decrement and floors the result at 200 ms, so
        /// on hard a 1500 ms base reaches that floor after a 1300 ms decrement.
        /// </summary>
        public int SpawnFrequencyMS { get; set; }

        /// <summary>
        /// A set drops duplicate keys; the spawner copies it into a list so it can pick an entry by
        /// random index.
        /// </summary>
        public HashSet<KeyCode> AvailableKeys { get; private set; }

        /// <summary>
        /// Y decreases downward on screen, so MIN_Y is the top edge (280) and MAX_Y the bottom edge
        /// (-275).
        /// </summary>
        public const int GAME_FIELD_MIN_X = -230;
        public const int GAME_FIELD_MAX_X = 230;
        public const int GAME_FIELD_MIN_Y = 280;
        public const int GAME_FIELD_MAX_Y = -275;

        /// <summary>
        /// Selects the word list in both selectRandomBossWord and getNextWord.
        /// </summary>
        public STGame.EnumSTDifficulty Difficulty { get; private set; }
                
        /// <summary>
        /// Returns a random word for the current difficulty and its index, or an empty word with
        /// index -1 when the difficulty has no list.
        /// </summary>
        public (string, int) selectRandomBossWord() {
            string[] words;
            switch (Difficulty) {
                case STGame.EnumSTDifficulty.Easy:
                    words = EASY_WORDS;
                    break;

                case STGame.EnumSTDifficulty.Medium:                    
                    words = NORMAL_WORDS;
                    break;

                case STGame.EnumSTDifficulty.Hard:
                    words = HARD_WORDS;
                    break;

                default:
                    // Any value outside the three known difficulties falls through to an empty
                    // list.
                    words = new string[0] { };
                    break;
            }

            // should never happen
            if (words.Length == 0) {
                // Logging and returning keeps the game running; the boss reads index -1 as a
                // failed pick and uses its own fixed word.
                Debug.Log($"Impossible situation. Failed to select boss word in star typer {Difficulty}");
                return ("", -1);
            }

            // The integer overload of Random.Range excludes its upper bound, so idx runs from 0 to
            // words.Length - 1 and is always a valid index.
            var idx = Random.Range(0, words.Length);            
            return (words[idx], idx);
        }

        /// <summary>
        /// Wraps around to the first word after the last one; with index 3 in a 20-word list it
        /// returns entry 4.
        /// </summary>
        public string getNextWord(int idx)
        {
            string[] words;
            switch (Difficulty)
            {
                case STGame.EnumSTDifficulty.Easy:
                    words = EASY_WORDS;
                    break;

                case STGame.EnumSTDifficulty.Medium:
                    words = NORMAL_WORDS;
                    break;

                case STGame.EnumSTDifficulty.Hard:
                    words = HARD_WORDS;
                    break;

                default:
                    words = new string[0] { };
                    break;
            }
            // An empty list from an unknown difficulty would make this a division by zero, so
            // callers only pass indexes from a successful pick.
            idx = (idx + 1) % words.Length;
            // On Medium, with 17 words, index 16 wraps to 0.
            return words[idx];
        }

        public static STGameData getEasy()
        {            
            List<KeyCode> keys = new List<KeyCode>();
            keys.AddRange(EASY_KEYS);

            // Each call returns a new instance, so changing its properties affects only that
            // caller's game.
            return new STGameData()
            {
                BossSpawnFrequency = 45,                
                EnemySpeed = 60,
                EnemySpeedIncrementPerStage = 0.2f,
                PlayerLives = 7,
                ScorePerLetter = 20,
                ScorePerWord = 200,
                SpawnFreqDecrementPerStageMS = 50,
                SpawnFrequencyMS = 2500,
                AvailableKeys = keys.ToHashSet(),
                Difficulty = STGame.EnumSTDifficulty.Easy
            };                
        }
        public static STGameData getMedium()
        {
            List<KeyCode> keys = new List<KeyCode>();
            keys.AddRange(EASY_KEYS);
            keys.AddRange(MEDIUM_KEYS);
            // Medium uses the easy and medium rows, 19 keys in all.
            return new STGameData()
            {
                BossSpawnFrequency = 60,                
                EnemySpeed = 150,
                EnemySpeedIncrementPerStage = 0.4f,
                PlayerLives = 5,
                ScorePerLetter = 25,
                ScorePerWord = 250,
                SpawnFreqDecrementPerStageMS = 100,
                SpawnFrequencyMS = 2000,
                AvailableKeys = keys.ToHashSet(),
                Difficulty = STGame.EnumSTDifficulty.Medium
            };
        }
        public static STGameData getHard()
        {
            List<KeyCode> keys = new List<KeyCode>();
            keys.AddRange(EASY_KEYS);
            keys.AddRange(MEDIUM_KEYS);
            keys.AddRange(HARD_KEYS);
            // Hard uses all three rows, 26 keys, with the fastest enemies and the fewest lives of
            // the three settings.
            return new STGameData()
            {
                BossSpawnFrequency = 75,                
                EnemySpeed = 255,
                EnemySpeedIncrementPerStage = 0.5f,
                PlayerLives = 3,
                ScorePerLetter = 30,
                ScorePerWord = 300,
                SpawnFreqDecrementPerStageMS = 100,
                SpawnFrequencyMS = 1500,
                AvailableKeys = keys.ToHashSet(),
                Difficulty = STGame.EnumSTDifficulty.Hard
            };
        }

        /// <summary>
        /// Every key across all difficulties, in easy, medium, hard order.
        /// </summary>
        public static List<KeyCode> allKeys()
        {
            // Builds a new list on every call, so callers may change it freely; it holds 26 keys.
            List<KeyCode> keys = new List<KeyCode>();
            keys.AddRange(EASY_KEYS);
            keys.AddRange(MEDIUM_KEYS);
            keys.AddRange(HARD_KEYS);
            return keys;
        }        
    }
}
