/// <summary>
/// Holds an animation state name together with any arguments passed along with it.
/// </summary>
public class AnimationParamaters {
	public string animationState;
	public object[] arguments;

    public AnimationParamaters(string animationState , params object[] arguments) {
		this.animationState = animationState;
		this.arguments = arguments;
	}
}
