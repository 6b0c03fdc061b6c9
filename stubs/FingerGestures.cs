// Stand-in for FingerGestures, not a rebuild of it: the start makes the swipe and sends OnSwipe.
public class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }
}

public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}
