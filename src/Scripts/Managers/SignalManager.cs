/// <summary>
/// Static event fields, one per signal, that any code can reach without an instance: movement,
/// jumps, charge, world scale, camera position and new blocks.
/// </summary>
public class SignalManager {

	public static HorizontalEvent HorizontalMovement;
	public static VerticalEvent VerticalMovement;
	public static VerticalEvent JumpStarted;
	public static VerticalEvent OneFullJump;
	public static DirectionalEvent Charge;
	public static ScaleChangeEvent WorldScaleChanged;
	public static PositionUpdateEvent CameraPositionUpdate;
	public static BlockGenerateEvent NewBlockGenerated;

}
