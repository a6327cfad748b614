/*
 * Builds an exam from an exam-definition page and tracks the current item. It loads the page body
 * for total time, test count and threshold. It then copies presentation and test children into an
 * ExamNode tree, keeping a random subset of enabled tests at each level. Navigation wraps to the
 * first enabled item, and calculatePoints totals scores into a memo record.
 */
using System;
using System.Collections.Generic;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.learn.items;

namespace DORDANOR.data.learn.exam
{
	public class Exam
	{
		private ItemBody itemBody;
		private byte treshold;

		private ExamNodeRoot _items;
		private ExamNode _current;
		public ExamNodeRoot Items 
		{ 
			get { return _items; }
		}
		public ExamNode Current 
		{ 
			get { return _current; }
		}
		
		public Exam(ItemNode parent, Storage storage)
		{
			if (parent.type != ITEM_TYPE.EXAM_DEFINITION)
			{
				throw new ArgumentException("Not an exam definition!");
			}
			_items = new ExamNodeRoot(parent);

			itemBody = new ItemBody(storage);
			itemBody.load(parent.pageNum);
			// Exam time is stored in minutes and converted to seconds, so 30 becomes 1800.
			_items.examTimeTotal = itemBody.examTime * 60;
			_items.examNumTests = itemBody.examNumTests;
			treshold = itemBody.examTreshold;

			fetchNodes(parent, _items);
			// fetchNodes reuses itemBody for every child it loads, so the body is disposed only
			// after the whole tree is built.
			itemBody.Dispose();
			_current = Items.NextEnabled();
		}

		private void fetchNodes(ItemNode src, ExamNode dest)
		{
			// 1. fetch test nodes
			int numTests = dest.examNumTests;
			List<int> testIds = new List<int>();

			foreach (ItemNode node in src.Nodes)
			{
				if (node.type == ITEM_TYPE.EXAM_TEST && !node.disabled)
				{
					testIds.Add(node.pageNum);
				}
			}
			Shuffler.shuffle(testIds);
			// A count of 0, or a count at or above the number of enabled tests, keeps them all;
			// asking for 3 of 5 keeps the first 3 after the shuffle.
			if (numTests > 0 && numTests < testIds.Count)
			{
				testIds = testIds.GetRange(0, numTests);
			}
			
			// 2. fetch the rest
			foreach (ItemNode node in src.Nodes)
			{
				switch (node.type)
				{
					case ITEM_TYPE.EXAM_PRESENTATION:
						itemBody.load(node.pageNum);
						ExamNode en = new ExamNode(node);
						en.examNumTests = itemBody.examNumTests;
						en.examTimeTotal = itemBody.examTime * 60;
						dest.Nodes.Add(en);
						if (node.hasChildren)
						{
							fetchNodes(node, en);
						}
						break;
					case ITEM_TYPE.EXAM_TEST:
						// The chosen tests are added in their original sibling order, because the
						// shuffle only decides which ones are kept.
						if (testIds.Contains(node.pageNum))
						{
							itemBody.load(node.pageNum);
							en = new ExamNode(node);
							en.examPoints = itemBody.examPoints;
							dest.Nodes.Add(en);
						}
						break;
				}
			}
		}

		public void nextItem()
		{
			// After the last enabled item, navigation wraps to the first enabled item.
			_current = _current.NextEnabled();
			if (_current == null)
			{
				_current = Items.NextEnabled();
			}
		}

		public void gotoItem(int pageId)
		{
			_current = Items.FindNode(pageId);
			if (_current.disabled)
			{
				_current = _current.NextEnabled();
			}
			if (_current == null)
			{
				_current = Items.NextEnabled();
			}
		}

		public void calculatePoints(MemoItemExamDefinition mi)
		{
			if (mi == null)
				return;
			
			mi.totalPoints = 0;
			mi.scoredPoints = 0;
			foreach (ExamNode node in Items)
			{
				if (node.type == ITEM_TYPE.EXAM_TEST)
				{
					mi.totalPoints += node.examPoints;
					// Integer division: 7 points at 50% correctness scores 3.
					mi.scoredPoints += node.examPoints * node.answerCorectness / 100;
				}
			}
			mi.treshold = treshold;
			// Each call counts as one more attempt.
			mi.attemptsMade += 1;
		}
	}
}
