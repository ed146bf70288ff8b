/*
 * Stores values of type T under int keys in an unbalanced binary search tree whose nodes are drawn
 * from a JalrinexPool constructed with alloc_num. Add walks down from root_ and hangs the new node
 * as a leaf. Find and Remove both locate nodes through _find. Remove relinks children with
 * _replace, and Clear resets the pool and the root together.
 */
namespace Jalrinex
{
	public class JalrinexBinaryTree<T>
	{
		// ノードクラス
		internal class Node
		{
			public int key;         //キー
			public T val;           //値

			public Node l;          //左ノード
			public Node r;          //右ノード
			public Node parent;         //親ノード

			//自ノード以下で最小のノードを探し出す
			public Node getMin()
			{
				Node cur = this;
				while (cur.l != null)
				{
					cur = cur.l;
				}
				return cur;
			}
		}

		JalrinexPool<Node> pool_;    //ノードプール
		Node root_;             //ルートノード

		//確保数を指定してコンストラクト
		public JalrinexBinaryTree(int alloc_num)
		{
			//ノードプールインスタンスを生成
			pool_ = new JalrinexPool<Node>(alloc_num);
			root_ = null;
		}

		//要素検索
		public T Find(int key)
		{
			Node n = _find(key);
			// A missing key yields default(T), so a stored default value and an absent key look
			// the same to callers.
			return n != null ? n.val : default(T);
		}

		//要素追加
		public void Add(int key, T val)
		{
			//要素を作成        
			var n = pool_.Create();
			n.key = key;
			n.val = val;

			//ルートがなければ登録して終了
			if (root_ == null)
			{
				root_ = n;
				return;
			}

			//ないなら目的に沿って探索。
			Node cur = root_;
			Node p = null;
			while (cur != null)
			{
				p = cur;
				// An equal key goes right, so duplicates are kept and _find stops at the one
				// nearest the root.
				cur = cur.key > key ? cur.l : cur.r;
			}

			//登録
			n.parent = p;
			if (p.key > key)
			{
				p.l = n;
			}
			else
			{
				p.r = n;
			}
		}

		//要素削除
		public void Remove(int key)
		{
			//見つからなかったら終了
			Node n = _find(key);
			if (n == null)
			{
				return;
			}

			//子供がいなければ親に代入
			if (n.l == null)
			{
				_replace(n, n.r);
			}
			else
			{
				if (n.r == null)
				{
					_replace(n, n.l);
				}
				else
				{
					//(右ノードの最小まで下ってきた)
					Node min = n.r.getMin();
					// With two children, the smallest key of the right subtree is copied into this
					// node and its own node is unlinked. For keys added as 5, 3, 8, 7, Remove(5)
					// copies 7 into the root node and detaches the old 7 leaf from 8.
					n.key = min.key;
					n.val = min.val;
					_replace(min, min.r);
				}
			}
		}

		//クリア
		public void Clear()
		{
			pool_.Clear();
			root_ = null;
		}

		//置換
		void _replace(Node n, Node m)
		{
			Node p = n.parent;
			if (m != null)
			{
				m.parent = p;
			}
			if (n == root_)
			{
				root_ = m;
			}
			else if (p.l == n)
			{
				p.l = m;
			}
			else
			{
				p.r = m;
			}
		}

		//検索
		Node _find(int key)
		{
			Node cur = root_;
			while (cur != null)
			{
				if (cur.key > key)
				{
					cur = cur.l;
				}
				else if (cur.key < key)
				{
					cur = cur.r;
				}
				else
				{
					break;
				}
			}
			return cur;
		}
	};
}
