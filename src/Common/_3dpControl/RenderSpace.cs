namespace Common._3dpControl
{
    public enum RenderSpace
    {
        // 屏幕 canvas
        D2,
        // 场景中的 canvas
        D3
    }
}
