/*
 * Checks engine behaviour on a fresh EngineHost: two demo behaviours moving transforms over
 * simulated seconds, EventControl listeners kept per owner object, and UiPanel buttons reporting
 * clicks to their own panel. Near allows 0.01 of distance between positions.
 */
using System.Collections.Generic;
using KEngine;
using KEngine.UI;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// Keeps the name of each button click it gets, so a test can tell which panel heard which
    /// button.
    /// </summary>
    class Recorder : UiPanel
    {
        public readonly List<string> Clicks = new List<string>();
        public override void BtnClick(GameObject btn) => Clicks.Add(btn.name);
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    [Fact]
    public void BasicsMovesBothCubesThereAndBackForever()
    {
        EngineHost.Reset();
        var a = new GameObject("cubeA").transform;
        var b = new GameObject("cubeB").transform;
        a.position = new Vector3(1, 0, 0);
        b.position = new Vector3(0, 0, 3);
        var basics = new GameObject("Basics").AddComponent<Basics>();
        basics.cubeA = a;
        basics.cubeB = b;
        // One second takes cubeA from (1,0,0) to (-1,2,0) and cubeB by the same offset; the next
        // brings both back, so after 13 seconds in all, an odd count, both are at the far end
        // again.
        EngineHost.Run(1);
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 2, 3), b.position);
        EngineHost.Run(1);
        Near(new Vector3(1, 0, 0), a.position);
        EngineHost.Run(11);
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 2, 3), b.position);
    }

    [Fact]
    public void SequencesPlaysFourYoyoLoopsAndEndsAtTheStart()
    {
        EngineHost.Reset();
        var target = new GameObject("target").transform;
        new GameObject("Sequences").AddComponent<Sequences>().target = target;
        // Two seconds in, the target is at (4,2,0) with y scale 0.2 and yaw 135; by 8.1 seconds
        // all loops have run and it is back at the origin, unit scale, yaw 0.
        EngineHost.Run(2);
        Near(new Vector3(4, 2, 0), target.position);
        Near(new Vector3(1, 0.2f, 1), target.localScale);
        Assert.Equal(135, target.eulerAngles.y, 1);
        EngineHost.Run(6.1f);
        Near(Vector3.zero, target.position);
        Near(Vector3.one, target.localScale);
        Assert.Equal(0, target.eulerAngles.y, 1);
    }

    [Fact]
    public void EventsReachTheirListenersWithArgumentsUntilRemoved()
    {
        EngineHost.Reset();
        var got = new List<string>();
        object first = new object(), second = new object();
        var component = new GameObject("owner").AddComponent<Recorder>();
        System.Action<int> one = n => got.Add("one " + n);
        EventControl.AddListener(first, "Test", one);
        EventControl.AddListener<int, string>(second, "Pair", (n, s) => got.Add(s + n));
        // This listener removes all of component's listeners while Test is being dispatched, and
        // the expected list shows the gone listener not running in that same dispatch.
        EventControl.AddListener<int>(second, "Test", n => { got.Add("two " + n); EventControl.RemoveListener(component); });
        EventControl.AddListener<int>(component, "Test", n => got.Add("gone " + n));
        EventControl.Dispatch(this, "Test", 3);
        EventControl.Dispatch(this, "Pair", 4, "p");
        Assert.Equal(new[] { "one 3", "two 3", "p4" }, got);

        got.Clear();
        EventControl.RemoveListener<int>(first, "Test", one);
        EventControl.AddListener<int>(component, "Test", n => got.Add("destroyed " + n));
        // The destroyed listener was never removed, yet its owner's destruction keeps it from
        // running; one was removed by hand, so only two 5 is left.
        Object.DestroyImmediate(component.gameObject);
        EventControl.Dispatch(this, "Test", 5);
        Assert.Equal(new[] { "two 5" }, got);
        EventControl.RemoveListener(second);
    }

    [Fact]
    public void ButtonsReachOnlyThePanelTheyBelongTo()
    {
        Game.Boot();
        var outer = PanelRoot.PopPanel.NewChildPanel<Recorder>("UI/UiMenu/UiAdvertisingPanel");
        var inner = outer.NewChildPanel<Recorder>("UI/UiMenu/UiReceiveSkinPanel");
        // Invoking onClick stands in for a click; each click reaches only the Recorder whose
        // prefab holds the button, though inner sits inside outer.
        inner.transform.Find("Btn_X").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        outer.transform.Find("Btn_Video").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(new[] { "Btn_X" }, inner.Clicks);
        Assert.Equal(new[] { "Btn_Video" }, outer.Clicks);
        Assert.Equal(typeof(UnityEngine.UI.Button), outer.UIComponents["Btn_Video"].GetType());
        Assert.Same(outer, inner.ParentPanel);
        Assert.Same(inner, outer.GetChildPanel<Recorder>());
    }
}
