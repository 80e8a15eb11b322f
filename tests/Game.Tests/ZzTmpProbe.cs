using UnityEngine;
using Xunit;
public class ProbeBase : MonoBehaviour { public static string hit; void OnSelect(bool instant) { hit = "base(bool)"; } }
public class ProbeDerived : ProbeBase { void OnSelect() { hit = "derived()"; } }
public class ZzTmpProbe
{
    [Fact]
    public void Probe()
    {
        Engine.Reset();
        GameObject go = new GameObject("p");
        go.AddComponent<ProbeDerived>();
        go.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
        Assert.Equal("?", ProbeBase.hit);
    }
}
