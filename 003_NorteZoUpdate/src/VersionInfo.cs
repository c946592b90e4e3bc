namespace NorteZoUpdate
{
    /// <summary>
    /// clientversion.txt 的内容
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// 最新版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 低于此版本时强制更新
        /// </summary>
        public string MinVersion { get; set; }
        /// <summary>
        /// 更新包地址
        /// </summary>
        public string UpdateUrl { get; set; }
    }
}
