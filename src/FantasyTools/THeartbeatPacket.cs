/*
 * Record describing a timed call of a named method on a target object.
 */
namespace FantasyTools
{
	public class THeartbeatPacket
	{
		public int 				_PacketID = -1000;
		public float 			_frequency;
		public float 			_fPartTime;
		public string 			_strCallMethodName = string.Empty;
		public object 			_CallClass;

		/// <summary>
		/// Requires both a target object and a method name.
		/// </summary>
		public bool IsInvalid()
		{
			return _CallClass == null || string.IsNullOrEmpty(_strCallMethodName);
		}
	}
}
