namespace NorteZoUpdate
{
    /// <summary>
    /// 窗口显示的面板
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// 消息和进度
        /// </summary>
        MessPanel,
        /// <summary>
        /// 是否更新
        /// </summary>
        UpdatePanel,
        /// <summary>
        /// 错误和退出
        /// </summary>
        ErrPanel
    }
}
