/*
 * Byte socket event codes with explicit, non-sequential values such as Raise 13 and SyncValue 99.
 */
namespace Quarelio.Unity.Network.Socket {
	public enum EventCode : byte {
		Plugin = 0,  
		SyncInsert = 97,  
		SyncRemove = 98,  
		SyncValue = 99,  
		Raise = 13,  
		Login = 1,    
		CreateRoom = 2, 
		JoinRoom = 3,   
		LeaveRoom = 4,  
		DeleteRoom = 5,
		Logout = 10 
	}
}
