/*
 * Stand-in for the OLE DB parameters: a parameter keeps its name, type, size, source column and
 * value, and the collection keeps them in the order of the ? markers they fill.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Boolean = 11,
		Integer = 3,
		VarChar = 200
	}

	public sealed class OleDbParameter : DbParameter
	{
		private DataRowVersion sourceVersion = DataRowVersion.Current;
		private ParameterDirection direction = ParameterDirection.Input;

		/// <summary>
		/// OleDbType and DbType are independent stored values here, whereas in the library setting
		/// either one also changes the other to the matching type.
		/// </summary>
		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }

		public override ParameterDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}

		public override DataRowVersion SourceVersion
		{
			get { return sourceVersion; }
			set { sourceVersion = value; }
		}

		/// <summary>
		/// This does nothing in the stub; the library resets the parameter's type so that it is
		/// inferred again from Value.
		/// </summary>
		public override void ResetDbType()
		{
		}
	}

	public sealed class OleDbParameterCollection : DbParameterCollection
	{
		private List<OleDbParameter> list = new List<OleDbParameter>();

		public OleDbParameter Add(string name, OleDbType type)
		{
			return Add(name, type, 0, null);
		}

		public OleDbParameter Add(string name, OleDbType type, int size)
		{
			return Add(name, type, size, null);
		}

		public OleDbParameter Add(string name, OleDbType type, int size, string sourceColumn)
		{
			OleDbParameter parameter = new OleDbParameter();
			parameter.ParameterName = name;
			parameter.OleDbType = type;
			parameter.Size = size;
			parameter.SourceColumn = sourceColumn;
			list.Add(parameter);
			return parameter;
		}

		public OleDbParameter AddWithValue(string name, object value)
		{
			OleDbParameter parameter = new OleDbParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			list.Add(parameter);
			return parameter;
		}

		/// <summary>
		/// A parameter already in a collection can be added again here, where the library throws an
		/// ArgumentException.
		/// </summary>
		public override int Add(object value)
		{
			list.Add((OleDbParameter)value);
			return list.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
				Add(value);
		}

		public override void Clear()
		{
			list.Clear();
		}

		public override int Count
		{
			get { return list.Count; }
		}

		public override object SyncRoot
		{
			get { return list; }
		}

		public override bool IsFixedSize
		{
			get { return false; }
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override bool IsSynchronized
		{
			get { return false; }
		}

		public override IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			return list.IndexOf((OleDbParameter)value);
		}

		public override int IndexOf(string parameterName)
		{
			return list.FindIndex(delegate(OleDbParameter p) { return p.ParameterName == parameterName; });
		}

		public override bool Contains(object value)
		{
			return IndexOf(value) >= 0;
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)list).CopyTo(array, index);
		}

		public override void Insert(int index, object value)
		{
			list.Insert(index, (OleDbParameter)value);
		}

		public override void Remove(object value)
		{
			list.Remove((OleDbParameter)value);
		}

		public override void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			list.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index)
		{
			return list[index];
		}

		/// <summary>
		/// An unknown name makes IndexOf return -1, so the list throws ArgumentOutOfRangeException;
		/// the library throws IndexOutOfRangeException instead.
		/// </summary>
		protected override DbParameter GetParameter(string parameterName)
		{
			return list[IndexOf(parameterName)];
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			list[index] = (OleDbParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			list[IndexOf(parameterName)] = (OleDbParameter)value;
		}
	}
}
