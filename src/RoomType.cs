/// <summary>What a dungeon room is for in its dungeon's layout (RoomInfo.roomType).</summary>
public enum RoomType
{
	Room,
	Gate,
	Lever,
	End,
	Exit
}
