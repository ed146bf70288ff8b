/*
 * A generic tree node with a name and a payload. Children are kept in insertion order, and only
 * addChildren sets the parent link. Name lookup and the Linner traversal both go depth first,
 * visiting a node before its children.
 */
using System;
using System.Collections.Generic;

namespace Jalrinex
{
	public class  JalrinexNode<T>
	{
		public string name { get; private set; }
		public T dat { get; private set; }
		public JalrinexNode<T> parent { get; private set; }
		public List<JalrinexNode<T>> children { get; private set; }

		public JalrinexNode (string name, T dat)
		{
			this.name = name;
			this.dat = dat;
			this.children = new List<JalrinexNode<T>> ();
		}

		/// <summary>
		/// Follows parent links upward until it reaches a node with no parent; a node that is
		/// already a root returns itself.
		/// </summary>
		public JalrinexNode<T> getRoot ()
		{
			JalrinexNode<T> ret = this;
			do {
				if (ret.parent == null) {
					break;
				}
				ret = ret.parent;
			} while(true);
			return ret;
		}

		// 子供の追加
		public JalrinexNode<T> addChildren (string name, T dat)
		{
			JalrinexNode<T> tmp = new JalrinexNode<T> (name, dat);
			tmp.parent = this;
			this.children.Add (tmp);
			return tmp;
		}

		// 子供を見つける
		public JalrinexNode<T> findChildren (string name)
		{
			// Checks this node first, then each child's subtree in list order, and returns the
			// first match. With duplicate names the earliest in that order wins; null means no
			// match anywhere below.
			if (this.name == name) {
				return this;
			}

			for (int i = 0; i < this.children.Count; i++) {
				JalrinexNode<T> tmp = this.children [i].findChildren (name);
				if (tmp != null) {
					return tmp;
				}
			}
			return null;
		}

		// 子供を削除
		public void removeChildren (string name)
		{
			// The search covers this node and every descendant, but removal looks only in this
			// node's direct children, so a deeper match or a null result changes nothing.
			this.removeChildren (this.findChildren (name));
		}

		// 子供を削除
		public void removeChildren (JalrinexNode<T> node)
		{
			if (node == null) {
				return;
			}

			this.children.Remove (node);
		}

		// 子供をクリア
		public void clear ()
		{
			// Drops the child list and the parent link; the former parent's children list is not
			// touched here.
			this.children.Clear ();
			this.parent = null;
		}

		// 走査モード
		public enum eScanMode{
			Linner = 0 ,
		};

		// 走査
		public void action (Action<JalrinexNode<T>> act , eScanMode scan_mode)
		{
			switch(scan_mode){
			case eScanMode.Linner:				
				action_linner (act, this);	// 線形走査開始
				break;
			}	
		}

		
		// 線形走査
		private void action_linner (Action<JalrinexNode<T>> act , JalrinexNode<T> itr)
		{
			// Example: a root with children A (holding A1) and B is visited as root, A, A1, B.
			act (itr);					// 自分自身に実行
			List<JalrinexNode<T>> child = itr.children;
			for (int i = 0; i < child.Count; i++) {			// 子を回って linner
				action_linner (act, child [i]);
			}
		}

		// ルートから逆走査
		private void action_inverse (Action<JalrinexNode<T>> act , JalrinexNode<T> root)
		{
			List<JalrinexNode<T>> inverse_list = new List<JalrinexNode<T>> ();					// 逆走査で下層の情報
			JalrinexNode<T> tmp = root;														
			while (tmp.children.Count > 0) {
				tmp = tmp.children [0];
			}
			
			gen_inverse_list (tmp, ref inverse_list);									// 下層の情報からリストを構築
			for (int i = 0; i < inverse_list.Count; i++) {
				act (inverse_list [i]);													// リストの上から一つ一つ実行
			}
		}

		// 逆走査用のリスト生成
		private void gen_inverse_list (JalrinexNode<T> now, ref List<JalrinexNode<T>> list)
		{
			if (now == null) {
				return;
			}
			if (list.Contains (now)) {		// すでにリストにある場合は終了
				return;
			}

			for (int i = 0; i < now.children.Count; i++) {
				gen_inverse_list (now.children [i], ref list);
			}

			if (list.Contains (now)) {		// すでにリストにある場合は終了
				return;
			}

			list.Add (now);
			gen_inverse_list (now.parent, ref list);		
		}

	}	// -> end class JalrinexNode<T>

}	// -> end namespace Jalrinex
