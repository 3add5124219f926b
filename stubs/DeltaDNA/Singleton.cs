// Stand-in for the deltaDNA SDK's DeltaDNA.Singleton<T>: one shared instance per type, made on first use.

namespace DeltaDNA
{
	public static class Singleton<T> where T : class, new()
	{
		static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new T();
				}
				return s_instance;
			}
		}
	}
}
