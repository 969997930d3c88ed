/*
 * Builds the preset target lists for rounds 1 to 10 and gives each round's spawn interval, with
 * both scaled by the difficulty held in the shared stats object. A caller first passes in the
 * prefabs, the random source and the stats through SetGameObjects, then asks GetEnemiesArray for a
 * round, which sends the request on to one of ten private builders. Each builder is a fixed list
 * of InstantiateTarget calls whose speed argument comes from GetSpeed. InstantiateTarget clones
 * the chosen prefab, sets its layer, configures its BTMovement and switches it off.
 * GetRoundSpawnTime is a separate lookup over the same round numbers and creates nothing, and this
 * class keeps no reference to the objects it creates.
 */
using System;
using UnityEngine;

namespace FenneFen.Minigames.BlasterTraining {
    /// <summary>
    /// Holds the four target prefabs, the shared random source and the game stats, and builds the
    /// hidden target set for each of the ten rounds. SetGameObjects must run before any round is
    /// built, because the builders read the prefabs, rand and stats.
    /// </summary>
    public class BTRoundInfo : MonoBehaviour {
        /// <summary>
        /// These four prefabs are the only sources InstantiateTarget clones from. As public fields
        /// of a MonoBehaviour they can also be filled in the Unity Inspector, and SetGameObjects
        /// overwrites whatever was there. The default branch of InstantiateTarget also clones b1,
        /// so b1 has to be set even for an unknown target type.
        /// </summary>
        public GameObject b1, b2, clone, jedi;
        /// <summary>
        /// Only InstantiateTarget reads this, and only for peak-cover targets. Rounds one, three,
        /// four and five contain no peak-cover entries, so building them draws nothing from it and
        /// passes it to no target.
        /// </summary>
        public System.Random rand;
        /// <summary>
        /// Read for difficulty by GetSpeed and GetRoundSpawnTime, and passed to every BTMovement
        /// setup call. Because difficulty is read at each call, changing it after a round is built
        /// but before its spawn time is asked for gives targets built at one difficulty and an
        /// interval taken at another.
        /// </summary>
        public BTStats stats;

        /// <summary>
        /// Stores the references used when building rounds. Nothing is checked here, so a null
        /// prefab or stats only fails later, when a round is built.
        /// </summary>
        public void SetGameObjects(GameObject b1, GameObject b2, GameObject clone, GameObject jedi, System.Random rand, 
                                    BTStats stats) {
            // Each parameter has the same name as its field, so the this. prefix is what makes the
            // left side the field. Without it the assignment would write the parameter back to
            // itself, and the field would keep its old value.
            this.b1 = b1;
            this.b2 = b2;
            this.clone = clone;
            this.jedi = jedi;
            // System.Random is a class, so the caller's instance is stored by reference and not
            // copied. Draws made through it elsewhere also move on the sequence that later
            // peak-cover targets receive.
            this.rand = rand;
            this.stats = stats;
        }

        /// <summary>
        /// Maps a round number from 1 to 10 to its target list. Each call instantiates a fresh set
        /// of objects, so calling it twice for one round leaves two full sets in the scene.
        /// </summary>
        public GameObject[] GetEnemiesArray(int round) {
            // Each case returns at once, so the builder for that round runs inside this call, and
            // every target of the round is instantiated in the same frame before the array comes
            // back. The builders are private, so from outside the class this switch is the only
            // way to reach them.
            switch (round) {
                case 1:
                    return GetRoundOne();
                case 2:
                    return GetRoundTwo();
                case 3:
                    return GetRoundThree();
                case 4:
                    return GetRoundFour();
                case 5:
                    return GetRoundFive();
                case 6:
                    return GetRoundSix();
                case 7:
                    return GetRoundSeven();
                case 8:
                    return GetRoundEight();
                case 9:
                    return GetRoundNine();
                case 10:
                    return GetRoundTen();
                // Any other round number, including 0 and negatives, returns null rather than an
                // empty array. Callers must check for null before using the result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns a per-target speed step into a value from Constants.SPEEDS, shifted by the
        /// difficulty. Example: step 3 at difficulty 1 reads SPEEDS[4], the same entry step 4 reads
        /// at difficulty 0. The highest step used in the rounds is 5, so SPEEDS needs at least 6 +
        /// difficulty entries or the index throws. stats must be assigned through SetGameObjects
        /// first, or stats.difficulty throws.
        /// </summary>
        public int GetSpeed(int speedStep) {
            // difficulty is read on every call, not cached. All targets in one round use the value
            // current while that round's array is built.
            int difficulty = stats.difficulty;
            // Example at difficulty 0: GetSpeed(2) reads SPEEDS[2] and GetSpeed(5) reads
            // SPEEDS[5]. At difficulty 2 the same calls read SPEEDS[4] and SPEEDS[7]. The lowest
            // step any round passes is 2, so while difficulty is zero or more the index stays at 2
            // or above, and entries 0 and 1 are read only if difficulty goes negative.
            return Constants.SPEEDS[speedStep + difficulty];
        }

        /// <summary>
        /// Seconds between spawns for a round. Each round has a base of 0.7, 0.8 or 0.9, and 0.1 is
        /// taken off per difficulty level. Example: round 6 at difficulty 2 gives 0.9 - 0.2 = 0.7,
        /// and round 1 at difficulty 3 gives 0.7 - 0.3 = 0.4. The float result can be a hair off
        /// the decimal value. It reaches about zero or below once difficulty is 7 or more on a 0.7
        /// round.
        /// </summary>
        public float GetRoundSpawnTime(int round) {
            // The base values are 0.7 for rounds 1, 4, 7, 9 and 10, 0.8 for rounds 2, 3 and 5, and
            // 0.9 for rounds 6 and 8. Only the base differs between cases. Each case subtracts the
            // same difficulty term, so one more level of difficulty shortens every round's
            // interval by the same 0.1.
            switch (round) {
                case 1:
                    // GetSpeed stores difficulty in an int, so it is an integer value. Multiplying
                    // it by 0.1f gives a float, so difficulty 1 takes off 0.1 instead of being
                    // truncated to nothing. Difficulty 0 leaves the base of 0.7 unchanged.
                    return 0.7f - (stats.difficulty * 0.1f);
                case 2:
                    return 0.8f - (stats.difficulty * 0.1f);
                case 3:
                    return 0.8f - (stats.difficulty * 0.1f);
                case 4:
                    return 0.7f - (stats.difficulty * 0.1f);
                case 5:
                    return 0.8f - (stats.difficulty * 0.1f);
                case 6:
                    return 0.9f - (stats.difficulty * 0.1f);
                case 7:
                    return 0.7f - (stats.difficulty * 0.1f);
                case 8:
                    return 0.9f - (stats.difficulty * 0.1f);
                case 9:
                    return 0.7f - (stats.difficulty * 0.1f);
                case 10:
                    return 0.7f - (stats.difficulty * 0.1f);
                // Rounds outside 1 to 10 get 0.0. This matches GetEnemiesArray returning null for
                // the same rounds.
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// Creates one hidden target. targetType picks the prefab: 0 is b1, 1 is b2, 2 is clone, 3
        /// is jedi, and any other value falls back to b1. movementStyle picks the BTMovement setup:
        /// 0 slide, 1 popup cover, 2 peak cover. row, position and speed go to BTMovement
        /// unchanged, so any range rule for them is enforced there, not here.
        /// </summary>
        private GameObject InstantiateTarget(int targetType, int movementStyle, float row, int position, int speed) {
            // Declared without a value, so every branch of the switch below, the default included,
            // has to assign it. The compiler's definite-assignment rule needs that before instObj
            // is used after the switch.
            GameObject instObj;
            // Case labels must be constants, and the builders pass the integer literals 0 to 3.
            // The prefab each entry gets therefore depends on Constants.B1, B2, CLONE and JEDI
            // keeping those values. If they change, entries fall to other cases or to the b1
            // fallback.
            switch (targetType) {
                case Constants.B1:
                    // Every prefab is spawned at the world origin with no rotation. The setup call
                    // on BTMovement below receives row and position, so placement depends on that
                    // call and not on this Instantiate.
                    instObj = Instantiate(b1, Vector3.zero, Quaternion.identity);
                    // b1 and b2 go on layer 12 and clone and jedi on layer 19. Two layers keep the
                    // two pairs of kinds apart for anything that filters by layer. If a new kind
                    // is added, it needs the layer matching the group it should behave like.
                    instObj.layer = 12;
                    break;
                case Constants.B2:
                    instObj = Instantiate(b2, Vector3.zero, Quaternion.identity);
                    // Setting layer changes only the root object of the clone. Any child objects
                    // in the prefab keep the layers they were saved with, so anything that filters
                    // by layer on a child sees the child's own layer and not 12 or 19.
                    instObj.layer = 12;
                    break;
                case Constants.CLONE:
                    instObj = Instantiate(clone, Vector3.zero, Quaternion.identity);
                    instObj.layer = 19;
                    break;
                case Constants.JEDI:
                    // As with clone, the layer is written after Instantiate, so it replaces
                    // whatever layer the jedi prefab's root was saved with.
                    instObj = Instantiate(jedi, Vector3.zero, Quaternion.identity);
                    instObj.layer = 19;
                    break;
                default:
                    // The fallback sets no layer, so the object keeps whatever layer the b1 prefab
                    // was saved with. That can differ from the layer 12 given in case 0.
                    instObj = Instantiate(b1, Vector3.zero, Quaternion.identity);
                    break;
            }

            // Each prefab must carry a BTMovement component. Otherwise GetComponent returns null
            // and the setup call throws. A movementStyle outside 0 to 2 matches no case, so the
            // target is returned with BTMovement never set up.
            switch (movementStyle) {
                // Movement styles are matched the same way as target types, against constants,
                // while the builders pass the literals 0, 1 and 2. The style each entry gets
                // therefore depends on Constants.SLIDE, POPUP and PEAK keeping those values.
                case Constants.SLIDE:
                    // GetComponent runs on the new clone, so the BTMovement being configured
                    // belongs to that clone alone. Setting it up changes neither the prefab nor
                    // any other target built from it.
                    instObj.GetComponent<BTMovement>().SetMovementSlide(row, position, speed, stats);
                    break;
                case Constants.POPUP:
                    // Popup cover gets the same arguments as slide and differs only in the method
                    // called. Across all ten rounds slide entries use only positions 0 and 1,
                    // popup entries also use 3 and 4, and peak-cover entries also use 3.
                    instObj.GetComponent<BTMovement>().SetMovementPopupCover(row, position, speed, stats);
                    break;
                case Constants.PEAK:
                    // Only peak cover receives the shared System.Random, so it is the only style
                    // here whose behaviour can vary between spawns. All three styles share the one
                    // rand instance, so they draw from the same sequence.
                    instObj.GetComponent<BTMovement>().SetMovementPeakCover(row, position, speed, rand, stats);
                    break;
            }
            // Every target is deactivated straight after setup, so building a round shows nothing
            // on screen. Whatever spawns the round has to call SetActive(true) on each object.
            // Setup runs before deactivation, so the component is configured while the object is
            // still active.
            instObj.SetActive(false);

            // The object is handed back inactive and configured. This class stores no reference to
            // it, so the array returned by GetEnemiesArray is the caller's only handle for
            // activating or destroying these targets.
            return instObj;
        }
        #region TargetsArrays
        /// <summary>
        /// Round one has 20 targets, all slide movement at speed step 3. They use only b1 and b2
        /// across rows 1 to 3, at positions 0 and 1.
        /// </summary>
        private GameObject[] GetRoundOne() {
            // The array order is the order the initializers run in. Each element calls
            // InstantiateTarget and GetSpeed once, so every entry becomes a distinct new object.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(3)),

                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3))
            };
            // Every entry here is b1 or b2, ten of each, so the whole round sits on layer 12 and
            // none of it receives rand. Rows 1, 2 and 3 get 8, 6 and 6 targets, each row split
            // evenly between positions 0 and 1. With one speed step throughout, a change of
            // difficulty shifts every target's SPEEDS index by the same amount: at difficulty 1
            // all twenty read SPEEDS[4].
            return targetsArray;
        }

        /// <summary>
        /// Round two has 33 targets. It brings in clone and jedi and the first popup-cover entries
        /// at position 4. It ends with four peak-cover targets on row 4, which use rand.
        /// </summary>
        private GameObject[] GetRoundTwo() {
            // Clone and jedi entries are spread thinly. Row 1's slides have a clone at position 0
            // and a jedi at position 1, the position 4 popup group adds a clone, row 2 has one of
            // each and row 3 has one clone. Every entry uses step 3. The four peak-cover targets
            // at the end are three b1 and one b2, so in this round rand only goes to layer 12
            // objects.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 1.0f, 4, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 4, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 4, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 4, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 2.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 4.0f, 0, GetSpeed(3))
            };
            // GetRoundSpawnTime gives this round the 0.8 base, shared only with rounds three and
            // five, so at difficulty 1 targets come about every 0.7 seconds.
            return targetsArray;
        }

        /// <summary>
        /// Round three has 60 targets. Its four blocks of 12 on rows 1, 1.5, 2 and 3.5 are all
        /// popup cover at step 3. They are followed by 12 slide targets on row 5 at the slower step
        /// 2.
        /// </summary>
        private GameObject[] GetRoundThree() {
            // Each side of every block lists b1, b1, b2, b2, clone, jedi, so four of each twelve
            // land on layer 19 and the other eight on layer 12. Only slide and popup styles
            // appear, so nothing built here receives rand. Rows 1.5 and 3.5 show that row is a
            // float, and these fractional values reach BTMovement unchanged.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.5f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.5f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.5f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.5f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.5f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.5f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.5f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 3.5f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 3.5f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 3.5f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.5f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.5f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 3.5f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 3.5f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 1, GetSpeed(2))
            };
            // Every row uses step 3 except the row 5 slides at step 2. At difficulty 1 the popups
            // read SPEEDS[4] and the row 5 slides read SPEEDS[3].
            return targetsArray; 
        }

        /// <summary>
        /// Round four has 41 targets. Speed falls with the row: step 5 on row 1, step 4 on row 2,
        /// step 3 on row 3 and step 2 on row 4. The row 2 popups all use position 3.
        /// </summary>
        private GameObject[] GetRoundFour() {
            // Row 1 is the densest part, with eight step-5 slides per side, five of them b1 and
            // two b2. Each row's pair of slide blocks has one clone on one side and one jedi on
            // the other. Rows 1 and 4 put the clone at position 0, and row 3 puts the jedi there.
            // No peak-cover entries appear, so rand is not used.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(2, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(3, 0, 1.0f, 1, GetSpeed(5)),

                InstantiateTarget(0, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(0, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(0, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(0, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(1, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(1, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(1, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(2, 1, 2.0f, 3, GetSpeed(4)),
                InstantiateTarget(3, 1, 2.0f, 3, GetSpeed(4)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 4.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 4.0f, 1, GetSpeed(2))
            };
            // Only this builder and those for rounds nine and ten pass step 5 to GetSpeed, and
            // here it is every row 1 slide, sixteen targets in all.
            return targetsArray;
        }

        /// <summary>
        /// Round five has 70 targets, seven per block. Row 2 has two identical popup blocks at
        /// position 0, so that side gets twice as many entries as position 1.
        /// </summary>
        private GameObject[] GetRoundFive() {
            // Each popup block holds b1 three times, b2 twice, one clone and one jedi. The slide
            // blocks on rows 3 and 5 hold b1 and b2 twice each with one clone and one jedi. Rows 1
            // and 4 have a popup block at each of positions 0 and 1. Only slide and popup appear,
            // so rand is not used.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 2.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 4.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 4.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 1, GetSpeed(2))
            };
            // Apart from the row 5 slides at step 2, every entry uses step 3. GetRoundSpawnTime
            // uses the 0.8 base for this round, as it does for rounds two and three.
            return targetsArray; 
        }

        /// <summary>
        /// Round six has 51 targets. It has the first peak-cover block at position 3 on row 1.5.
        /// Rows 2 and 3 mix slide and popup at step 4 and step 3.
        /// </summary>
        private GameObject[] GetRoundSix() {
            // rand reaches only the eight row 1.5 peak-cover targets, which are three b1, two b2,
            // two clones and one jedi. The row 1 popups lean on clones, with three of their ten
            // entries clone and one jedi. Row 3 has two slide groups and two popup groups of
            // three, each being b1 and b2 plus either a clone or a jedi.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(2, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(2, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(3, 2, 1.5f, 3, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 1, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 4.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 4.0f, 1, GetSpeed(2))
            };
            // This round shares the 0.9 base only with round eight, so at difficulty 1 both spawn
            // about every 0.8 seconds, the slowest interval at that difficulty.
            return targetsArray;
        }

        /// <summary>
        /// Round seven has 82 targets, most in blocks of seven. The last two row 5 slide blocks
        /// hold five each, and their jedi and clone entries differ by side.
        /// </summary>
        private GameObject[] GetRoundSeven() {
            // Peak cover is the style on rows 1, 1.5 and 4, so 35 targets here receive rand,
            // against four in round two and eight in round six. Each seven-entry block holds b1
            // three times, b2 twice, one clone and one jedi, with a b2 listed between b1 entries.
            // The row 2 slides run at step 4, and the row 4 peak-cover targets run at the slower
            // step 2.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 2, 1.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 2, 1.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 2, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 2, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(2, 2, 1.5f, 3, GetSpeed(3)),
                InstantiateTarget(3, 2, 1.5f, 3, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 2, 4.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 2, 4.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 2, 4.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 2, 4.0f, 1, GetSpeed(2)),

                InstantiateTarget(0, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(0, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(0, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(2, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(3, 1, 5.0f, 3, GetSpeed(3)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2))
            };
            // The row 5 popup block at position 3 runs at step 3, while the slides after it on the
            // same row run at step 2. At difficulty 0 they read SPEEDS[3] and SPEEDS[2].
            return targetsArray;
        }

        /// <summary>
        /// Round eight has 89 targets. Everything above row 5 runs at step 4. Popup groups of three
        /// use positions 0, 3 and 1. Only the final row 5 slide blocks drop to step 2.
        /// </summary>
        private GameObject[] GetRoundEight() {
            // Each three-entry popup group is b1 and b2 plus a clone at positions 0 and 1, or a
            // jedi at position 3. Peak cover appears on row 1.5 at position 3 and on row 5 at
            // positions 0 and 1, where each side has one target of every kind. Those are the only
            // entries here that receive rand.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 1.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 1.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 1, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 1, 1.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 1, 1.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 1, 1.0f, 3, GetSpeed(4)),
                InstantiateTarget(1, 1, 1.0f, 3, GetSpeed(4)),
                InstantiateTarget(3, 1, 1.0f, 3, GetSpeed(4)),

                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 1, 1.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(4)),
                InstantiateTarget(0, 2, 1.5f, 3, GetSpeed(4)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(4)),
                InstantiateTarget(1, 2, 1.5f, 3, GetSpeed(4)),
                InstantiateTarget(2, 2, 1.5f, 3, GetSpeed(4)),
                InstantiateTarget(3, 2, 1.5f, 3, GetSpeed(4)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 1, 3.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 1, 3.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 1, 3.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 1, 3.0f, 3, GetSpeed(4)),
                InstantiateTarget(1, 1, 3.0f, 3, GetSpeed(4)),
                InstantiateTarget(3, 1, 3.0f, 3, GetSpeed(4)),

                InstantiateTarget(0, 1, 3.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 1, 3.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 1, 3.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 4.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 4.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 4.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 4.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 2, 5.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 2, 5.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 2, 5.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 2, 5.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 2, 5.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 2, 5.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 2, 5.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 2, 5.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 1, GetSpeed(2))
            };
            // Every entry before the final two row 5 slide blocks uses step 4, so at difficulty d
            // it reads SPEEDS[4 + d]. Step 5 does not appear in this round, and step 3 appears
            // nowhere in it.
            return targetsArray;
        }

        /// <summary>
        /// Round nine has 104 targets. It opens with four peak-cover targets on row 0.5 and fast
        /// step 5 slides on row 1. Rows 4.5 and 5 mix peak cover, slide and popup.
        /// </summary>
        private GameObject[] GetRoundNine() {
            // Every four-entry group, popup or peak cover, holds exactly one target of each kind.
            // Every seven-entry slide block holds b1 three times, b2 twice, one clone and one
            // jedi. Peak cover appears on rows 0.5 and 4.5 and at position 1 on row 3. All
            // four-entry groups run at step 3, while the slides step down by row from 5 on row 1
            // through 4 and 3 to 2 on row 5.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 2, 0.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 0.5f, 0, GetSpeed(3)),
                InstantiateTarget(2, 2, 0.5f, 0, GetSpeed(3)),
                InstantiateTarget(3, 2, 0.5f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(2, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(3, 0, 1.0f, 0, GetSpeed(5)),

                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(2, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(3, 0, 1.0f, 1, GetSpeed(5)),

                InstantiateTarget(0, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 1.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 1.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 0, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 0, GetSpeed(4)),

                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(0, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(1, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(2, 0, 2.0f, 1, GetSpeed(4)),
                InstantiateTarget(3, 0, 2.0f, 1, GetSpeed(4)),

                InstantiateTarget(0, 1, 2.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 3, GetSpeed(3)),
                InstantiateTarget(2, 1, 2.0f, 3, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 3, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 3.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 3.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 2, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 2, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 2, 3.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 2, 3.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 4.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 4.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 4.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 3, GetSpeed(3)),
                InstantiateTarget(2, 1, 4.0f, 3, GetSpeed(3)),
                InstantiateTarget(3, 1, 4.0f, 3, GetSpeed(3)),

                InstantiateTarget(0, 2, 4.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 4.5f, 0, GetSpeed(3)),
                InstantiateTarget(2, 2, 4.5f, 0, GetSpeed(3)),
                InstantiateTarget(3, 2, 4.5f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 1, GetSpeed(2)),

                InstantiateTarget(0, 1, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 5.0f, 1, GetSpeed(3))
            };
            // Rows 0.5 and 4.5 appear here only in peak-cover entries. GetRoundSpawnTime gives
            // this round the 0.7 base, so at difficulty 2 targets come about every 0.5 seconds.
            return targetsArray;
        }

        /// <summary>
        /// Round ten has 73 targets. It starts with short groups of three on rows 0.5 to 2 and ends
        /// with full blocks on rows 4 and 5. The row 5 popups use position 3.
        /// </summary>
        private GameObject[] GetRoundTen() {
            // Each opening group of three pairs b1 and b2 with either a jedi or a clone: row 1
            // slides at step 5, a row 0.5 popup at position 0, peak cover at position 3 and a row
            // 2 popup at position 1. The row 4 popup blocks and the row 5 peak and popup blocks
            // hold six entries each, b1 and b2 twice plus one clone and one jedi. The slide blocks
            // hold seven.
            GameObject[] targetsArray = new GameObject[] {
                InstantiateTarget(0, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 0, GetSpeed(5)),
                InstantiateTarget(3, 0, 1.0f, 0, GetSpeed(5)),

                InstantiateTarget(0, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(1, 0, 1.0f, 1, GetSpeed(5)),
                InstantiateTarget(2, 0, 1.0f, 1, GetSpeed(5)),

                InstantiateTarget(0, 1, 0.5f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 0.5f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 0.5f, 0, GetSpeed(3)),

                InstantiateTarget(0, 2, 0.5f, 3, GetSpeed(3)),
                InstantiateTarget(1, 2, 0.5f, 3, GetSpeed(3)),
                InstantiateTarget(2, 2, 0.5f, 3, GetSpeed(3)),

                InstantiateTarget(0, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 2.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 2.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 0, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 0, 4.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 0, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 0, 4.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 1, 4.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 1, 4.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 1, 4.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 1, 4.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 0, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 0, GetSpeed(2)),

                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(0, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(1, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(2, 0, 5.0f, 1, GetSpeed(2)),
                InstantiateTarget(3, 0, 5.0f, 1, GetSpeed(2)),

                InstantiateTarget(0, 2, 5.0f, 0, GetSpeed(3)),
                InstantiateTarget(0, 2, 5.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 5.0f, 0, GetSpeed(3)),
                InstantiateTarget(1, 2, 5.0f, 0, GetSpeed(3)),
                InstantiateTarget(2, 2, 5.0f, 0, GetSpeed(3)),
                InstantiateTarget(3, 2, 5.0f, 0, GetSpeed(3)),

                InstantiateTarget(0, 2, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(0, 2, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 2, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(1, 2, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(2, 2, 5.0f, 1, GetSpeed(3)),
                InstantiateTarget(3, 2, 5.0f, 1, GetSpeed(3)),

                InstantiateTarget(0, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(0, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(1, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(2, 1, 5.0f, 3, GetSpeed(3)),
                InstantiateTarget(3, 1, 5.0f, 3, GetSpeed(3))
            };
            // rand goes to the three row 0.5 peak-cover targets and the twelve row 5 peak-cover
            // targets. Every other entry here takes no random input.
            return targetsArray;
        }
        #endregion
    }
}
