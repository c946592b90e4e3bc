namespace NorteZo.Mxs.Models
{
    /// <summary>
    /// 材质来源
    /// </summary>
    public enum MaterialSource
    {
        选中物体,
        材质编辑器
    }
}
