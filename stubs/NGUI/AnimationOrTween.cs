// Stand-in for NGUI's AnimationOrTween enums: which way UIPlayTween / UIPlayAnimation play, and on
// which event they start.
namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum EnableCondition { DoNothing = 0, EnableThenPlay }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0 }
    public enum Trigger { OnClick, OnPress, OnPressTrue, OnPressFalse }
}
