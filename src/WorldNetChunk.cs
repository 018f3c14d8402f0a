using System.Collections.Generic;
using Lidgren.Network;

namespace CommonEOS
{
	/// <summary>
	/// A 64 by 64 tile part of a world as a client receives it: the host sends its foreground and
	/// background tiles (as runs of equal tiles, row by row) and the placeables whose top-left tile
	/// lies in it (guid, tile, name tag). Once the client has put them in its world the chunk is
	/// ready.
	/// </summary>
	public class WorldNetChunk
	{
		public const int Size = 64;

		public int worldID, x, y;
		public bool chunkReady;

		/// <summary>One number for a chunk of a world (x, y in chunks).</summary>
		public static long Key(int worldID, int x, int y)
		{
			return ((long)worldID << 32) | ((long)(ushort)x << 16) | (ushort)y;
		}

		/// <summary>Host: the chunk message of chunk (cx, cy) of the world.</summary>
		public static NetOutgoingMessage Write(EdgeDynamicWorld world, int cx, int cy)
		{
			NetOutgoingMessage msg = ENet.i.Message(NetworkPacketType.Chunk);
			msg.Write(world.worldID);
			msg.Write((ushort)cx);
			msg.Write((ushort)cy);
			WriteLayer(msg, world.foreground, cx, cy);
			WriteLayer(msg, world.background, cx, cy);
			List<Placeable> inside = world.placeableLayer.placeables.FindAll(p => p.area[0].x / Size == cx && p.area[0].y / Size == cy);
			msg.Write((ushort)inside.Count);
			foreach(Placeable p in inside) {
				WritePlaceable(msg, p);
			}
			return msg;
		}

		/// <summary>A placeable as a chunk lists it: its guid, top-left tile and name tag.</summary>
		public static void WritePlaceable(NetOutgoingMessage msg, Placeable p)
		{
			msg.Write(p.data.guid);
			msg.Write((ushort)p.area[0].x);
			msg.Write((ushort)p.area[0].y);
			msg.Write(p.NameTag ?? "");
		}

		/// <summary>Client: puts the placeable WritePlaceable wrote in the world (add), or takes the one at its tile out.</summary>
		public static void ReadPlaceable(NetIncomingMessage msg, EdgeDynamicWorld world, bool add)
		{
			PlaceableData data = EGame.i.getDatabase().getTangible<PlaceableData>(msg.ReadString());
			int px = msg.ReadUInt16(), py = msg.ReadUInt16();
			string name = msg.ReadString();
			if(!add) {
				world.placeableLayer.RemovePlaceable(world.placeableLayer.GetPlaceable(px, py));
				return;
			}
			Placeable placeable = world.placeableLayer.AddPlaceable(data, px, py);
			if(placeable != null) {
				placeable.NameTag = name;
				if(placeable.script != null) {
					placeable.script.OnWorldReady();
				}
			}
		}

		private static void WriteLayer(NetOutgoingMessage msg, ushort[,] layer, int cx, int cy)
		{
			uint run = 0;
			ushort tile = 0;
			for(int i = 0; i < Size * Size; i++) {
				int tx = cx * Size + i % Size, ty = cy * Size + i / Size;
				ushort t = ty < layer.GetLength(0) && tx < layer.GetLength(1) ? layer[ty, tx] : (ushort)0;
				if(run > 0 && t != tile) {
					msg.WriteVariableUInt32(run);
					msg.Write(tile);
					run = 0;
				}
				tile = t;
				run++;
			}
			msg.WriteVariableUInt32(run);
			msg.Write(tile);
		}

		/// <summary>Client: puts the chunk's tiles and placeables in the world (when it is the chunk's) and returns it, ready.</summary>
		public static WorldNetChunk Read(NetIncomingMessage msg, EdgeDynamicWorld world)
		{
			WorldNetChunk chunk = new WorldNetChunk { worldID = msg.ReadInt32(), x = msg.ReadUInt16(), y = msg.ReadUInt16() };
			if(world == null || world.worldID != chunk.worldID) {
				return null;
			}
			ReadLayer(msg, world.foreground, chunk);
			ReadLayer(msg, world.background, chunk);
			world.tileVersion++;
			for(int n = msg.ReadUInt16(); n > 0; n--) {
				ReadPlaceable(msg, world, true);
			}
			chunk.chunkReady = true;
			return chunk;
		}

		private static void ReadLayer(NetIncomingMessage msg, ushort[,] layer, WorldNetChunk chunk)
		{
			for(int i = 0; i < Size * Size; ) {
				uint run = msg.ReadVariableUInt32();
				ushort tile = msg.ReadUInt16();
				for(; run > 0 && i < Size * Size; run--, i++) {
					int tx = chunk.x * Size + i % Size, ty = chunk.y * Size + i / Size;
					if(ty < layer.GetLength(0) && tx < layer.GetLength(1)) {
						layer[ty, tx] = tile;
					}
				}
			}
		}
	}
}
