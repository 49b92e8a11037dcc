/*
 * Queues entries as Hashtables holding an "id" int and a "vals" string dictionary, with oldest
 * entries first. Add, Get and Remove lock one static object shared by every instance. Count and
 * Data do not lock.
 */
using Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using Ralleria;

namespace Modules {
	
	[Serializable]
	public class ParseData {
		
		private List<Hashtable> data;

		public ParseData() {
			data = new List<Hashtable>();
		}

		private static readonly object listLocker = new object();
		
		public List<Hashtable> Data {
			get { return data; }
		}

		public void Add(int key, Dictionary<string,string> value) {

			Hashtable addHash = new Hashtable();
			addHash.Add("id", key);
			addHash.Add("vals", value);
			
			lock (listLocker) {
				data.Add(addHash);
			}
		}

		public int Count {
			
			get {
				return data.Count;
			}
		}

		public Hashtable Get(int index) {
			Hashtable result;
			lock (listLocker) {
				result = data[index];
			}
			return result;
		}

		/// <summary>
		/// The default index 0 removes the oldest entry. An out-of-range index throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Remove(int index = 0) {

			lock (listLocker) {
				data.RemoveAt(index);
			}
		}
		
	}
}
