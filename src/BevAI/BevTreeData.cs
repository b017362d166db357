/*
 * Keeps every behaviour tree in static lists. LoadFromTxt fills them from the BehaviorAI text
 * config, LoadDat fills them from the binary BehaviorAI.dat, and SaveToDat writes them back to
 * that file. Each row becomes a node from BevNodeFactory, reads its own parameters, is attached to
 * an earlier row whose NodeID equals its ParentNodeID, and is registered as a root when
 * ParentNodeID is 0. The lookups return results only after a loader has run.
 */
namespace BevAI
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.IO;
    using System.Linq;

	/// <summary>
	/// Static registry of every loaded tree. Entries stay until Clear, and each load resets
	/// BevInfoList and RootNodeList.
	/// </summary>
	public class BevTreeData
	{
		public static List<BevTreeInfo> BevInfoList = new List<BevTreeInfo>();
		public static List<RootNodeInfo> RootNodeList = new List<RootNodeInfo>();
		public static List<BevStaticInfo> BevStaticList = new List<BevStaticInfo>();


		/// <summary>
		/// Writes an int tree count, then for each tree its TreeID and node count, followed by each
		/// node's NodeID, ParentNodeID, NodeType as int and the node's own WriteData fields.
		/// LoadDat reads the same order; tree names and descriptions are not stored.
		/// </summary>
		public static void SaveToDat()
		{
			string pathName = Application.dataPath + "/Resources/conf/BehaviorAI.dat";
			FileStream fileStream = new FileStream(pathName, FileMode.Create, FileAccess.ReadWrite );
			BinaryWriter br = new BinaryWriter(fileStream);
			
			br.Write( BevInfoList.Count );
			
			for(int i = 0; i < BevInfoList.Count; ++i)
			{
				BevTreeInfo bevInfo = BevInfoList[i];
				
				//Save TreeID
				br.Write( bevInfo.TreeID );
				
				//Save nodeList.Count
				br.Write( bevInfo.nodeList.Count );
				
				for(int j = 0; j < bevInfo.nodeList.Count; ++j)
				{
					BevStaticInfo staticInfo = bevInfo.nodeList[j];
					br.Write( staticInfo.NodeID );
					br.Write( staticInfo.ParentNodeID );
					br.Write( (int)staticInfo.NodeType );
					staticInfo.Node.WriteData( ref br);
				}
			}
			
			br.Close();
			fileStream.Close();
		}

		/// <summary>
		/// Searches only rows already added to the tree, so a parent must appear before its
		/// children in the config. A row whose parent is missing stays detached, and with duplicate
		/// ids the first match wins.
		/// </summary>
		public static void FindParent(BevStaticInfo node, BevTreeInfo tree)
		{
			for(int i = 0; i < tree.nodeList.Count; ++i)
			{
				if (tree.nodeList[i].NodeID == node.ParentNodeID)
				{
					tree.nodeList[i].Node.AddChildNode(node.Node);
					break;
				}
			}
		}

		//Print Bev Tree with the tier
		public static void PrintTree(BevNode node, int level)
		{
			++level;
			string str = string.Empty;
			for (int i = 0; i < level; ++i)
				str += "        ";
			str += (level+" ");
			str += node.GetType().ToString();
			Logger.LogToFile( str,false );

			for(int i = 0; i < node.childNodeList.Count; ++i)
			{
				PrintTree( node.childNodeList[i], level );
			}
		}
		
		/// <summary>
		/// Returns the first root registered for the tree ID. RootNodeList is cleared on each
		/// load, so only roots from the latest load are searched.
		/// </summary>
		public static BevStaticInfo GetBevRootNode(int ID)
		{
			for (int i = 0; i < RootNodeList.Count; ++i)
			{
				if ( RootNodeList[i].TreeID == ID )
				{
					return RootNodeList[i].RootNode;
				}
			}
			
			return null;
		}
		
		public static BevTreeInfo GetBevTree(int ID)
		{
			for(int i = 0; i < BevInfoList.Count; ++i)
			{
				if (BevInfoList[i].TreeID == ID)
				{
					return BevInfoList[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Expects a first line with the tree count, then for each tree a header of TreeID, node
		/// count and an optional name. One line per node follows: NodeID, ParentNodeID, a
		/// description, NodeType and the node's parameters. Tokens are split on spaces with empty
		/// entries dropped, so the name and description must each be a single word.
		/// </summary>
		public static void LoadFromTxt()
		{
            // load config file
            string[] StrSplit = new string[1] { " " };
            string config = "BehaviorAI";
            List<string> BehaviorAIStr = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets(config);

			// Both BevInfoList and RootNodeList are reset, so roots do not accumulate across
			// repeated loads.
			BevInfoList.Clear();
			RootNodeList.Clear();
			
            // Convert.ToInt32 throws on a non-numeric token, and indexing throws on a missing line
            // or field; either stops the load with the lists holding only what was read so far.
            int j = 0;
            int treeNodeAmount = System.Convert.ToInt32(BehaviorAIStr[j]);
            ++j;

			for(int i = 0; i < treeNodeAmount; ++i)
			{
				BevTreeInfo bevInfo = new BevTreeInfo();
				bevInfo.nodeList = new List<BevStaticInfo>();
                string[] BehStr = BehaviorAIStr[j].Split(StrSplit,System.StringSplitOptions.RemoveEmptyEntries);
                ++j;
				bevInfo.TreeID = System.Convert.ToInt32( BehStr[0] );
				int nodeAmount = System.Convert.ToInt32( BehStr[1] );
                
                //load root name for BehaviorAI
                if (BehStr.Length>2)
                {
                    bevInfo.Name = BehStr[2];
                }
				
				for(int k = 0; k < nodeAmount; ++k)
				{
					BevStaticInfo staticInfo = new BevStaticInfo();

                    BehStr = BehaviorAIStr[j].Split(StrSplit, System.StringSplitOptions.RemoveEmptyEntries);
                    ++j;
					int index = 0;
					staticInfo.NodeID = System.Convert.ToInt32( BehStr[index]);
					++index;
					staticInfo.ParentNodeID = System.Convert.ToInt32(BehStr[index]);
					++index;
					staticInfo.Dis = BehStr[index];
					++index;
					staticInfo.NodeType = (BevNodeType)System.Convert.ToInt32( BehStr[index] );
					++index;
					staticInfo.Node = BevNodeFactory.CreateBevNode( staticInfo.NodeType );
					staticInfo.Node.Dis = staticInfo.Dis;
					staticInfo.Node.type = staticInfo.NodeType;


					// Starts at the fifth token and consumes as many tokens as the node type
					// defines.
					staticInfo.Node.ReadData( BehStr,ref index );

					FindParent(staticInfo, bevInfo);

					// A tree may register more than one root; GetBevRootNode returns the first one
					// listed.
					if (staticInfo.ParentNodeID == 0)
					{
						RootNodeInfo rootInfo = new RootNodeInfo();
						rootInfo.TreeID = bevInfo.TreeID;
						rootInfo.RootNode = staticInfo;
						
						RootNodeList.Add( rootInfo );
					}

					bevInfo.nodeList.Add( staticInfo );
				}

				BevInfoList.Add( bevInfo );
			}
		}
		
		/// <summary>
		/// Reads the layout written by SaveToDat, which keeps no descriptions.
		/// </summary>
		public static void LoadDat()
		{
			string pathName = Application.dataPath + "/Resources/conf/BehaviorAI.dat";
			FileStream fileStream = new FileStream(pathName, FileMode.Open, FileAccess.Read );
			BinaryReader br = new BinaryReader(fileStream);

			int bevCount = br.ReadInt32();
			BevInfoList.Clear();
			RootNodeList.Clear();

			for(int i = 0; i < bevCount; ++i)
			{
				BevTreeInfo bevInfo = new BevTreeInfo();
				bevInfo.nodeList = new List<BevStaticInfo>();
																
				//Read TreeID
				bevInfo.TreeID = br.ReadInt32();
				
				//Read list.Count
				int nodeCount = br.ReadInt32();
				
				for(int j = 0; j < nodeCount; ++j)
				{
					BevStaticInfo staticInfo = new BevStaticInfo();
					staticInfo.NodeID = br.ReadInt32();
					staticInfo.ParentNodeID = br.ReadInt32();
					staticInfo.NodeType = (BevNodeType)br.ReadInt32();
					staticInfo.Node = BevNodeFactory.CreateBevNode(staticInfo.NodeType);
					// The binary form carries no description, so Dis is empty for nodes loaded
					// this way and Name stays empty for trees.
					staticInfo.Node.Dis = string.Empty;
					staticInfo.Node.type = staticInfo.NodeType;

					// Must consume exactly the bytes the node's WriteData produced, or every later
					// field in the file is misread.
					staticInfo.Node.ReadData(ref br);
					FindParent(staticInfo,bevInfo);

					if (staticInfo.ParentNodeID == 0)
					{
						RootNodeInfo rootInfo = new RootNodeInfo();
						rootInfo.TreeID = bevInfo.TreeID;
						rootInfo.RootNode = staticInfo;

						RootNodeList.Add( rootInfo );
					}

					bevInfo.nodeList.Add( staticInfo );
				}
				
				BevInfoList.Add( bevInfo );
			}
			
			br.Close();
			fileStream.Close();
		}
		
		public static void Print()
		{
			Logger.Log("Tree Count:" + BevInfoList.Count);
			
			for(int i = 0; i < BevInfoList.Count; ++i)
			{
				BevTreeInfo info = BevInfoList[i];
				Logger.Log( info.TreeID+"'s Node Count:" + info.nodeList.Count );
				for(int j = 0; j < info.nodeList.Count; ++j)
				{
					Logger.Log( info.nodeList[j].NodeID + ","
					           +info.nodeList[j].ParentNodeID+","
					           +info.nodeList[j].NodeType.ToString() ); 
				}
				Logger.Log("--------------------------------");
			}
		}
	}
}
