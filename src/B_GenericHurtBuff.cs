/// <summary>
/// A negative hurt buff lasting 0.25 seconds, with selfApliableLocal and canBeRemovedLocally both
/// off.
/// </summary>
public class B_GenericHurtBuff : BuffHurtBase
{
    public B_GenericHurtBuff()
    {
        duration = 0.25f;
        selfApliableLocal = false;
        positiveEffect = false;

        canBeRemovedLocally = false;
    }
}
