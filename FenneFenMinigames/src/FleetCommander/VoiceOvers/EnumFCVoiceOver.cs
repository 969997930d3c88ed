/*
 * Voice-over lines: one damage line, eight ship-destroyed lines, three launch lines and victory;
 * SIZE equals 13, the count of entries before it.
 */
namespace FenneFen.Minigames.FleetCommander.VoiceOvers
{
    public enum EnumFCVoiceOver
    {
        Damage,
        VenatorDestroyed,
        StealthDestoryed,
        PeltaDestroyed,
        ConsularDestroyed,
        RecusantDestroyed,
        ProvidenceDestoryed,
        MunificentDestoryed,
        TridentDestroyed,
        LaunchTorrent,
        LaunchYWing,
        LaunchTorpedo,
        Victory,
        SIZE
    }
}
