/*
 * Fixes the ushort numbers that label each network message, grouped by feature: accounts use 0–19,
 * rooms and players 20–26, and each later group starts at a multiple of ten, leaving unused values
 * between groups. The values are const, so C# copies them into every assembly that reads them when
 * that assembly is built. A changed value therefore reaches the client and the server only when
 * both are rebuilt. Two tags that share a value would make their messages impossible to tell
 * apart.
 */
namespace FenneFen.Shared
{
    /// <summary>
    /// Message tags shared with the server. Each tag has its own value; both sides must agree on them, and a tag
    /// keeps the same value whichever way its message travels (for example AESKeyRequest is the request and the reply).
    /// </summary>
    public static class Tags
    {
        #region Accounts

        public const ushort AESKeyRequest = 0;
        public const ushort CreateAccount = 1;
        public const ushort CreateAccountSuccess = 2;
        public const ushort CreateAccountFailed = 3;
        public const ushort ConfirmEmail = 4;
        public const ushort ConfirmEmailSuccess = 5;
        public const ushort ConfirmEmailFailed = 6;
        public const ushort RequestNewEmailConfirmationCode = 7;
        public const ushort Login = 8;
        public const ushort LoginSuccess = 9;
        public const ushort LoginFailed = 10;
        public const ushort RequestPasswordResetCode = 11;
        public const ushort PasswordReset = 12;
        public const ushort PasswordResetSuccess = 13;
        public const ushort PasswordResetFailed = 14;
        public const ushort CreateCharacter = 15;
        public const ushort CreateCharacterFailed = 16;
        public const ushort AccountToken = 17;
        public const ushort ChangeServer = 18;
        /// <summary>
        /// 19 closes the Accounts group, and Rooms begins right at 20. No free value lies between
        /// them, so a new account tag cannot go in this range without renumbering later tags.
        /// </summary>
        public const ushort RequestPlayerInfo = 19;

        #endregion

        #region Rooms And Players

        public const ushort SpawnInNewRoom = 20;
        public const ushort SpawnPlayerTag = 21;
        public const ushort DespawnPlayerTag = 22;
        public const ushort Movement = 23;
        public const ushort Anims = 24;
        public const ushort Teleport = 25;
        /// <summary>
        /// 26 ends this group, leaving 27–29 unused before the shop group starts at 30.
        /// </summary>
        public const ushort JoinQue = 26;

        #endregion

        #region Shop And Inventory

        public const ushort LoadShop = 30;
        public const ushort RequestItemPurchase = 31;
        public const ushort PurchaseSuccessful = 32;
        public const ushort RequestInv = 33;
        public const ushort OpenInv = 34;
        public const ushort EquipItem = 35;
        public const ushort UnEquipItem = 36;

        #endregion

        #region Credits, Codes, Friends And Leaderboard

        public const ushort SendCredits = 40;
        public const ushort RecieveCredits = 41;
        public const ushort RecievedCredits = 42;
        public const ushort ResetDailyGiftLimit = 43;
        public const ushort RedeemCode = 44;
        public const ushort CreateCode = 45;
        public const ushort RequestCode = 46;
        public const ushort DeleteCode = 47;
        public const ushort RequestFriend = 48;
        public const ushort ListFriend = 49;
        public const ushort RemoveFriend = 50;
        /// <summary>
        /// 51 ends this group, and 52–59 stay unused before Profile starts at 60. Profile then uses
        /// 60–64, leaving 65–69 free.
        /// </summary>
        public const ushort Leaderboard = 51;

        #endregion

        #region Profile

        public const ushort CreateProfile = 60;
        public const ushort CreateProfileSuccessful = 61;
        public const ushort CreateProfileFailure = 62;
        public const ushort GetProfile = 63;
        public const ushort UpdateProfile = 64;

        #endregion

        #region Housing

        public const ushort ListLots = 70;
        public const ushort LoadHouse = 71;
        public const ushort FurnitureItemData = 72;
        public const ushort AddFurniture = 73;
        public const ushort EditFurniture = 74;
        /// <summary>
        /// Housing uses 70–75, leaving 76–79 unused before the minigame group.
        /// </summary>
        public const ushort RemoveFurniture = 75;

        #endregion

        #region Minigames

        public const ushort BlasterTraining = 80;
        public const ushort DailyTrivia = 81;
        public const ushort FleetCommander = 82;
        public const ushort MineBuster = 83;
        public const ushort RepublicDefender = 84;
        public const ushort RocketRescue = 85;
        public const ushort Starfighter = 86;
        public const ushort StarTyper = 87;
        public const ushort StuntGungan = 88;
        /// <summary>
        /// 89–92 follow the nine game tags at 80–88, and 92 is the highest value any tag uses.
        /// </summary>
        public const ushort RequestLDInfo = 89;
        public const ushort LDSequence = 90;
        public const ushort LDConfirm = 91;
        public const ushort LDScore = 92;

        #endregion
    }
}
