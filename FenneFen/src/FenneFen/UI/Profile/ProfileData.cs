/*
 * Holds a profile's four integer fields and writes or reads them as 32-bit ints in DarkRift
 * messages. This lets the about section send a profile to the server and rebuild one from a reply.
 */
using DarkRift;

namespace FenneFen.UI.Profile
{
    /// <summary>
    /// Wire format for a profile; Serialize and Deserialize must keep the same field order.
    /// </summary>
    public class ProfileData : IDarkRiftSerializable
    {
        /// <summary>
        /// Lets a reader create an empty instance that Deserialize then fills.
        /// </summary>
        public ProfileData()
        {

        }

        public ProfileData(int Id, int playerId, int hero, int quote)
        {
            ID = Id;
            PlayerId = playerId;
            Hero = hero;
            Quote = quote;
        }

        /// <summary>
        /// Leaves ID at its default of 0, as the about section does when it creates a new profile.
        /// </summary>
        public ProfileData(int playerId, int hero, int quote)
        {
            PlayerId = playerId;
            Hero = hero;
            Quote = quote;
        }

        public int ID { get; set; }
        public int PlayerId { get; set; }
        public int Hero { get; set; }
        public int Quote { get; set; }

        /// <summary>
        /// The layout is 16 bytes, in the same order the GetProfile handler reads by hand.
        /// </summary>
        public void Deserialize(DeserializeEvent deserializeEvent)
        {
            ID = deserializeEvent.Reader.ReadInt32();
            PlayerId = deserializeEvent.Reader.ReadInt32();
            Hero = deserializeEvent.Reader.ReadInt32();
            Quote = deserializeEvent.Reader.ReadInt32();
        }

        public void Serialize(SerializeEvent serializeEvent)
        {
            serializeEvent.Writer.Write(ID);
            serializeEvent.Writer.Write(PlayerId);
            serializeEvent.Writer.Write(Hero);
            serializeEvent.Writer.Write(Quote);
        }
    }
}
