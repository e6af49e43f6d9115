// Stand-in for the iOSHapticFeedback plug-in: triggers the device's haptic feedback, of which there is none here.
public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        ImpactLight, ImpactMedium, ImpactHeavy, Success
    }

    private static readonly iOSHapticFeedback s_instance = new iOSHapticFeedback();

    public static iOSHapticFeedback Instance { get { return s_instance; } }

    /// <summary>Plays the feedback on the device's haptic engine; with no such engine it does nothing.</summary>
    public void Trigger(iOSFeedbackType feedbackType)
    {
    }
}
