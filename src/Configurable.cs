/// <summary>
/// Contract for a component set from four float values or an integer state.
/// </summary>
public interface Configurable {
	void configurate(float s, float a, float l, float i);
	void changeStateByType(int v);
}
