// TutorialData 가 항목별로 담는 값: 종류가 다른 값을 한 Dictionary 에 넣기 위한 인터페이스와 그 값.
public interface IValue
{
}

public class Value<T> : IValue
{
	public T value;

	public Value(T v)
	{
		value = v;
	}
}
