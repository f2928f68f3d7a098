namespace PelroTix.ResourcesStatisticsPlugin.Models.Data
{
    /// <summary>
    /// 資源の種類
    /// </summary>
    public enum EResourceType
    {
        /// <summary>
        /// 燃料
        /// </summary>
        Fuel = 1,

        /// <summary>
        /// 弾薬
        /// </summary>
        Ammunition = 2,

        /// <summary>
        /// 鋼材
        /// </summary>
        Steel = 3,

        /// <summary>
        /// ボーキサイト
        /// </summary>
        Bauxite = 4,

        /// <summary>
        /// 高速建造材
        /// </summary>
        InstantConstruction = 5,

        /// <summary>
        /// 高速修復材
        /// </summary>
        InstantRepair = 6
    }

    /// <summary>
    /// 資源の種類の拡張メソッド
    /// </summary>
    public static class EResourceTypeExtensions
    {
        /// <summary>
        /// 表示名を取得する
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>表示名</returns>
        public static string GetName(this EResourceType type)
        {
            switch (type)
            {
                case EResourceType.Fuel:
                    return "燃料";
                case EResourceType.Ammunition:
                    return "弾薬";
                case EResourceType.Steel:
                    return "鋼材";
                case EResourceType.Bauxite:
                    return "ボーキサイト";
                case EResourceType.InstantConstruction:
                    return "高速建造材";
                case EResourceType.InstantRepair:
                    return "高速修復材";
                default:
                    return type.ToString();
            }
        }
    }
}
