namespace clock.Common
{
    /// <summary>
    /// 倒计时结束消息
    /// </summary>
    public class CountdownEnd
    {
    }
}
