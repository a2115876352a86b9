namespace TavernGame.Scenes.Shop
{
    /// <summary>
    /// Ingredients first, then three tiers of upgrades ordered like UpgradableObjects.
    /// </summary>
    public enum ItemsShelfType
    {
        Tomato,
        Corn,
        Carrots,
        Egg,
        Cheese,
        Meat,

        /// <summary>
        /// Each tier block must keep the UpgradableObjects order for index mapping to stay aligned.
        /// </summary>
        B1Chair,
        B1Table,
        B1Bar,
        B1Window,
        B1Entrance,
        B1WallDecor,

        B2Chair,
        B2Table,
        B2Bar,
        B2Window,
        B2Entrance,
        B2WallDecor,

        B3Chair,
        B3Table,
        B3Bar,
        B3Window,
        B3Entrance,
        B3WallDecor,

        /// <summary>
        /// The shop's lists of ingredients write NIL where Tomato stands.
        /// </summary>
        NIL = Tomato
    }
}
