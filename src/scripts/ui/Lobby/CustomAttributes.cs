using System;

// 씬 클래스에 붙이는 속성 모음
public static class CustomAttributes
{
	// SceneMain<T> 가 찾는 SceneMainAttribute 와 같은 속성
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class SceneMainAttribute : global::SceneMainAttribute
	{
		public SceneMainAttribute(LobbyScene type) : base(type)
		{
		}
	}
}
