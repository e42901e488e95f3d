/// <summary>
/// 서버 응답 하나(JSONObject)를 감싸 속성으로 읽게 하는 데이터 클래스의 바탕.
/// </summary>
public class JSONData
{
	protected JSONObject jsonData;
}
