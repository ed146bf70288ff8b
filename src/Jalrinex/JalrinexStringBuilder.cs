/*
 * Thin chaining wrapper over System.Text.StringBuilder: each Append overload adds its value and
 * returns this builder, so calls can be strung together as the routine save does, while remove and
 * ToString pass straight through.
 */
using UnityEngine;
using System.Text;

namespace Jalrinex
{
	public class JalrinexStringBuilder
	{
		private StringBuilder sb_;
		
		public JalrinexStringBuilder()
		{
			sb_ = new StringBuilder();
		}
		
		public JalrinexStringBuilder(string v)
		{
			sb_ = new StringBuilder(v);
		}
		
		public JalrinexStringBuilder Append(string v)
		{
			sb_.Append(v);
			return this;
		}
		
		public JalrinexStringBuilder Append(char v)
		{
			sb_.Append(v);
			return this;
		}
		
		public JalrinexStringBuilder Append(int v)
		{
			sb_.Append(v);
			return this;
		}
		
		public JalrinexStringBuilder Append(byte v)
		{
			sb_.Append(v);
			return this;
		}
		
		public JalrinexStringBuilder Append(float v)
		{
			sb_.Append(v);
			return this;
		}
		
		public void remove(int start_idx, int length)
		{
			sb_.Remove(start_idx, length);
		}
		
		public override string ToString()
		{
			return sb_.ToString();
		}
	}
}
