/*
 * Holds the configuration rows of behaviour trees: one type per node, one per tree with its node
 * list, and one pairing a tree id with a root row.
 */
namespace BevAI
{
	using System.Collections.Generic;
	
	public class BevStaticInfo
	{
		public int NodeID;
		public int ParentNodeID;
		public string Dis;
		public BevNodeType NodeType;
		public BevNode Node;

		/// <summary>
		/// Builds a new node of the same type through the factory and copies its configuration from
		/// the source node, so the copy shares no node object; the row's Dis string is not carried
		/// over.
		/// </summary>
		public static BevStaticInfo Copy(BevStaticInfo bsi)
		{
			BevStaticInfo newInfo = new BevStaticInfo();
			newInfo.NodeID = bsi.NodeID;
			newInfo.ParentNodeID = bsi.ParentNodeID;
			newInfo.NodeType = bsi.NodeType;
			newInfo.Node = BevNodeFactory.CreateBevNode( newInfo.NodeType );
			newInfo.Node.CopyDataFromNode(bsi.Node);
			return newInfo;
		}
	}
	
	public class BevTreeInfo
	{
		public int						TreeID;
		public BevNodeType				NodeType;
		public string                   Name = string.Empty;
		public List<BevStaticInfo>		nodeList = new List<BevStaticInfo>();
		
		public static BevTreeInfo Copy(BevTreeInfo bti)
		{
			BevTreeInfo newInfo = new BevTreeInfo();
			newInfo.TreeID = bti.TreeID;
			newInfo.NodeType = bti.NodeType;
			newInfo.Name = bti.Name;
			newInfo.nodeList = new List<BevStaticInfo>();
			newInfo.nodeList.Clear();
			for(int i = 0; i < bti.nodeList.Count; ++i)
			{
				BevStaticInfo newStaInfo = BevStaticInfo.Copy( bti.nodeList[i] );
				newInfo.nodeList.Add( newStaInfo );
			}
			
			return newInfo;
		}
	}
	
	public class RootNodeInfo
	{
		public int TreeID;
		public BevStaticInfo RootNode;
	}
}
