/// <summary>
/// The shape shown now and the one shown before it, shared by the screens; ids start at 1.
/// </summary>
public class GameAttributes {

	public static int current_shape_id = 1;
	public static int previous_shape_id = 1;
}
