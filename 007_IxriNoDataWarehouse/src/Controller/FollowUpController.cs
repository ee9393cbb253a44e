/*
 * Carries data along follow-up links between processes and between their positions. It fills gaps
 * in working days, copies a process under a newly reserved identifier, spreads articles forward to
 * follow-up positions, flags packlist articles that have links, and removes or creates position
 * links. Most methods build a process or position node network through a storer bound to the data
 * collection's client and walk its connections. They then set HasChanged on what they touched and
 * persist it through StoringProcessor.HandleStorable, PositionFollowUpNodeConnection.BulkSave or
 * the storer's Save.
 */
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
	public class FollowUpController
	{
		public static void CheckFollowUpWorkingDays(DataCollection dataCollection, Process sourceProcess, Process targetProcess)
		{
			if (sourceProcess != null & targetProcess != null)
			{
				// The network is loaded from the positions of both processes, so its connections
				// can link a source position to a target position.
				PositionFollowUpNodeNetworkStorer positionFollowUpNodeNetworkStorer = new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
				List<Position> list = new List<Position>(sourceProcess.Positions);
				list.AddRange(targetProcess.Positions);
				positionFollowUpNodeNetworkStorer.Load(list);
				// The target process is flagged as changed whether or not any connection is found.
				targetProcess.HasChanged = true;
				foreach (PositionFollowUpNodeConnection nodeConnection in positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections)
				{
					CheckFollowUpWorkingDays(dataCollection, nodeConnection.Node1, nodeConnection.Node2);
				}
			}
		}

		/// <summary>
		/// Acts only when the target's first working day lies after the source's last one. For
		/// example, if the source ends on day D at 17:00 and the target starts on D+3, the loop
		/// adds uncharged days for D, D+1 and D+2, and the day-D entry then starts at 17:01.
		/// </summary>
		public static void CheckFollowUpWorkingDays(DataCollection dataCollection, Position sourcePosition, Position targetPosition)
		{
			if (sourcePosition != null & targetPosition != null && targetPosition.FirstWorkingDay > sourcePosition.LastWorkingDay)
			{
				WorkingDay workingDay = targetPosition.WorkingDays.OrderBy((WorkingDay wd) => wd.Date).FirstOrDefault();
				// Truncates the earliest existing entry's start to midnight before the gap days
				// are placed in front of it.
				workingDay.Date = workingDay.Date.Date;
				List<WorkingDay> list = new List<WorkingDay>();
				// The loop includes the date of the source's last day and stops before the date of
				// the target's first day. If both fall on the same date, nothing is added, and the
				// target's own first day is moved to one minute after the source's end.
				for (DateTime date = sourcePosition.LastWorkingDay.Value.Date; date.Date < targetPosition.FirstWorkingDay.Value.Date; date = date.AddDays(1.0))
				{
					list.Add(new WorkingDay
					{
						Date = date,
						EndDate = date.AddDays(1.0).AddMinutes(-1.0),
						WorkingDayType = WorkingDayType.Uncharged
					});
				}
				targetPosition.WorkingDays.AddRange(list);
				// Sorted again because the new entries now come before the old earliest one.
				WorkingDay workingDay2 = targetPosition.WorkingDays.OrderBy((WorkingDay wd) => wd.Date).FirstOrDefault();
				workingDay2.Date = sourcePosition.LastWorkingDay.Value.AddMinutes(1.0);
				targetPosition.HasChanged = true;
			}
		}

		/// <summary>
		/// Loads and clones the source, stamps the current user as creator and modifier, reserves a
		/// generic number and builds the identifier and directory path from it. It exports and
		/// stores both source and copy, and only after that succeeds does it write history and add
		/// the copy to the collection.
		/// </summary>
		public static Process CopyProcess(DataCollection dataCollection, Process source)
		{
			source.Load();
			Process process = new Process();
			source.Clone(ref process);
			process.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
			process.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
			// The number generator is chosen by the copy's client, process type and variation.
			GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, process.Client, process.ProcessType, process.ProcessVariation);
			try
			{
				process.RevisionBaseName = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process));
				process.Identifier = ProcessController.GetTextReplacementListForRevision(process).Replace(process.RevisionBaseName);
				string folderNameForProcess = Process.GetFolderNameForProcess(dataCollection, process);
				string rootFolderForType = Process.GetRootFolderForType(dataCollection, process);
				process.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(dataCollection, folderNameForProcess, rootFolderForType, string.Empty);
				ProcessController.ExportProcessToTarget(dataCollection, process);
				source.HasChanged = true;
				StoringProcessor.HandleStorable(source);
				// These flags mark the copy as loaded and not yet stored before it is handed to
				// the storing processor.
				process.IsLoaded = true;
				process.IsStored = false;
				process.HasChanged = false;
				StoringProcessor.HandleStorable(process);
			}
			catch (Exception)
			{
				// Any failure after the reservation is logged with the reserved pattern and then
				// rethrown, so the caller still sees the exception.
				ExceptionLog.Log("Identifier " + genericNumber.ToPatternString() + "reserved but process not saved.", dataCollection.Configuration.LogPath);
				throw;
			}
			HistoryHandlerController.AddHistory(dataCollection, ProcessController.CreateHistoryForProcess(dataCollection, source, HistoryAction.GetAction(dataCollection.Configuration, "EDITED")));
			HistoryHandlerController.AddHistory(dataCollection, ProcessController.CreateHistoryForProcess(dataCollection, process, HistoryAction.GetAction(dataCollection.Configuration, "CREATED")));
			dataCollection.Processes.Add(process);
			return process;
		}

		/// <summary>
		/// Predecessors, those connected with this process as Node2, push their working days into
		/// this process. Then this process pushes its days into each successor.
		/// </summary>
		public static void FillFollowUpWorkingDays(DataCollection dataCollection, Process process, bool store = true)
		{
			ProcessNodeNetworkStorer processNodeNetworkStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
			processNodeNetworkStorer.Load(process, ProcessNodeConnectionType.FollowUp);
			// This query is deferred and only runs in the second loop, after the predecessors have
			// been handled.
			IEnumerable<Process> enumerable = from c in processNodeNetworkStorer.NodeNetwork.NodeConnections
				where c.Node1 == process
				select c.Node2;
			foreach (Process item in from c in processNodeNetworkStorer.NodeNetwork.NodeConnections
				where c.Node2 == process
				select c.Node1)
			{
				CheckFollowUpWorkingDays(dataCollection, item, process);
				// The store flag only governs saving this process, which is stored once per
				// predecessor. Successors are always stored.
				if (store)
				{
					StoringProcessor.HandleStorable(process);
				}
			}
			foreach (Process item2 in enumerable)
			{
				CheckFollowUpWorkingDays(dataCollection, process, item2);
				StoringProcessor.HandleStorable(item2);
			}
		}

		/// <summary>
		/// Works through each follow-up process of the source and hands the source positions'
		/// article instances to the linked follow-up positions. It then recurses into that
		/// follow-up, so articles travel down the whole chain.
		/// </summary>
		public static void FillArticleDisposition(DataCollection dataCollection, Process sourceProcess)
		{
			ProcessNodeNetworkStorer processNodeNetworkStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
			processNodeNetworkStorer.Load(sourceProcess, ProcessNodeConnectionType.FollowUp);
			foreach (Process item in from c in processNodeNetworkStorer.NodeNetwork.NodeConnections
				where c.Node1 == sourceProcess && c.Node2 != null
				select c.Node2)
			{
				item.Load();
				item.AugmentAll(dataCollection);
				PositionFollowUpNodeNetworkStorer positionFollowUpNodeNetworkStorer = new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
				List<Position> list = new List<Position>(sourceProcess.Positions);
				list.AddRange(item.Positions);
				positionFollowUpNodeNetworkStorer.Load(list);
				foreach (PositionFollowUpNodeConnection nodeConnection in positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections)
				{
					// A connection is skipped unless its source position is instance-managed and
					// holds no more articles than the connection's quantity. For example, with
					// quantity 2, a position with 3 articles is skipped.
					if (nodeConnection.Node1 == null || nodeConnection.Node2 == null || nodeConnection.Node1.ArticleSummary == null || nodeConnection.Node1.ArticleSummary.ManagementType != ArticleManagementType.Instance || nodeConnection.Node1.Articles.Count > nodeConnection.Quantity)
					{
						continue;
					}
					foreach (ArticleInstance item2 in from pa in nodeConnection.Node1.Articles
						where pa.Article != null
						select pa.Article)
					{
						// Articles and ArticleHashcodes are extended together, and duplicates are
						// left out of both.
						if (!nodeConnection.Articles.Contains(item2))
						{
							nodeConnection.Articles.Add(item2);
							nodeConnection.ArticleHashcodes.Add(item2.Hashcode);
							nodeConnection.HasChanged = true;
						}
						// The target position receives each article only once, compared by article
						// instance.
						if (!nodeConnection.Node2.Articles.Any((PositionArticle pa) => pa.Article == item2))
						{
							nodeConnection.Node2.Articles.Add(new PositionArticle(item2));
							nodeConnection.Node2.HasChanged = true;
						}
					}
				}
				item.HasChanged = true;
				StoringProcessor.HandleStorable(item);
				// Only changed connections are bulk-saved. The storer's Save follows.
				PositionFollowUpNodeConnection.BulkSave(dataCollection.Client, from nc in positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections
					where nc.HasChanged
					select nc);
				positionFollowUpNodeNetworkStorer.Save();
				FillArticleDisposition(dataCollection, item);
			}
		}

		/// <summary>
		/// Builds the process's position network on the first call, loading articles for every
		/// connection, and caches it on the process for later calls.
		/// </summary>
		public static void CalculatePacklistArticleConnections(DataCollection dataCollection, Process process, Position position, PositionArticle article)
		{
			if (process.FollowUpPositionNodeNetwork == null)
			{
				PositionFollowUpNodeNetworkStorer positionFollowUpNodeNetworkStorer = new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
				positionFollowUpNodeNetworkStorer.Load(process.Positions);
				foreach (PositionFollowUpNodeConnection nodeConnection in positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections)
				{
					nodeConnection.LoadArticles(dataCollection.Client);
				}
				process.FollowUpPositionNodeNetwork = (BasicNodeNetwork<Position, PositionFollowUpNodeConnection>)positionFollowUpNodeNetworkStorer.NodeNetwork;
			}
			// A connection ending at this position that carries the article's hashcode marks a
			// backward link. One starting at it marks a forward link. Both flags are only ever set
			// to true here, never reset.
			if (article != null && process.FollowUpPositionNodeNetwork.NodeConnections.Any((PositionFollowUpNodeConnection nc) => nc.Node2 == position && nc.ArticleHashcodes.Contains(article.Hashcode)))
			{
				article.HasBackwardFollowUpConnection = true;
			}
			if (article != null && process.FollowUpPositionNodeNetwork.NodeConnections.Any((PositionFollowUpNodeConnection nc) => nc.Node1 == position && nc.ArticleHashcodes.Contains(article.Hashcode)))
			{
				article.HasForwardFollowUpConnection = true;
			}
		}

		public static void RemovePositionConnections(DataCollection dataCollection, Process sourceProcess, Process targetProcess)
		{
			sourceProcess.Load();
			targetProcess.Load();
			PositionFollowUpNodeNetworkStorer positionFollowUpNodeNetworkStorer = new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
			List<Position> list = new List<Position>();
			list.AddRange(sourceProcess.Positions);
			list.AddRange(targetProcess.Positions);
			positionFollowUpNodeNetworkStorer.Load(list);
			// Only links running from source-process positions to target-process positions are
			// marked deleted. The storer's Save persists the deletion.
			foreach (PositionFollowUpNodeConnection item in positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections.Where((PositionFollowUpNodeConnection nc) => nc.Node1 != null && nc.Node1.Process == sourceProcess && nc.Node2 != null && nc.Node2.Process == targetProcess))
			{
				item.IsDeleted = true;
			}
			positionFollowUpNodeNetworkStorer.Save();
		}

		public static void ConnectPositionsInProcessCopies(DataCollection dataCollection, Process source, Process target)
		{
			PositionFollowUpNodeNetworkStorer positionFollowUpNodeNetworkStorer = new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
			List<PositionFollowUpNodeConnection> list = new List<PositionFollowUpNodeConnection>();
			List<Position> list2 = new List<Position>(source.Positions);
			list2.AddRange(target.Positions);
			positionFollowUpNodeNetworkStorer.Load(list2);
			BasicNodeNetworkController<Position, PositionFollowUpNodeConnection> basicNodeNetworkController = new BasicNodeNetworkController<Position, PositionFollowUpNodeConnection>();
			foreach (Position position in target.Positions)
			{
				// Each target position finds its origin through its SourcePositionHashcode in the
				// source's position collection.
				Position position2 = source.Positions[position.SourcePositionHashcode];
				// Links are created only for rental positions that have no forward follow-up
				// connection yet and are not already linked to this target position.
				if (position2 != null && position2.ArticleSummary != null && position2.ArticleSummary.ArticleType == ArticleType.Rental && !position2.HasForwardFollowUpConnection && !positionFollowUpNodeNetworkStorer.NodeNetwork.NodeConnections.Any((PositionFollowUpNodeConnection c) => c.Node1 == position2 && c.Node2 == position))
				{
					PositionFollowUpNodeConnection positionFollowUpNodeConnection = basicNodeNetworkController.ConnectNodes(positionFollowUpNodeNetworkStorer.NodeNetwork, position2, position);
					// The int cast drops any fractional part of the charged amount, so 2.7 becomes
					// 2.
					positionFollowUpNodeConnection.Quantity = (int)position2.ChargedAmount;
					positionFollowUpNodeConnection.Articles = (from pa in position2.Articles
						where pa.Article != null
						select pa.Article).ToList();
					list.Add(positionFollowUpNodeConnection);
				}
			}
			// New connections are bulk-saved first, then the storer saves the network.
			PositionFollowUpNodeConnection.BulkSave(dataCollection.Client, list);
			positionFollowUpNodeNetworkStorer.Save();
		}
	}
}
