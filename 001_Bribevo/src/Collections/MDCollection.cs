/*
 * Stores values under a pair of keys as a dictionary from the first key to inner dictionaries
 * keyed by the second. SetValue creates a missing inner dictionary with the stored factory, and
 * the two-key indexer reads through the inner dictionaries. Serialization saves the factory with
 * the entries and restores a default factory when none was saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Bribevo.Collections
{
	[Serializable]
	public class MDCollection<TKey1, TKey2, TValue> : Dictionary<TKey1, IDictionary<TKey2, TValue>>, IDictionary<TKey1, IDictionary<TKey2, TValue>>
	{
		private readonly Func<IDictionary<TKey2, TValue>> factory;

		static IDictionary<TKey2, TValue> Create() { return new Dictionary<TKey2, TValue>(); }

		public MDCollection(Func<IDictionary<TKey2, TValue>> factory)
		{
			Contract.Requires<ArgumentNullException>(factory != null);

			this.factory = factory; // NOT NULL
		}

		[ContractVerification(false)]
		protected MDCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// Restore factory
			Auxiliaries.SerializationHelper.InitValue(info, "factory", out this.factory);
			// A deserialized collection whose stored factory is null falls back to Create, which
			// makes a plain Dictionary, so SetValue still has a factory to call.
			if (this.factory == null)
				this.factory = Create; // Set null on factory, restore default
		}

		public TValue this[TKey1 key1, TKey2 key2]
		{
			get
			{
				// base[key1] throws KeyNotFoundException for an absent first key; the null check
				// below covers only a first key stored with a null inner dictionary.
				var inner = base[key1];
				if (inner == null)
					throw new KeyNotFoundException(String.Format("Key1 : {0}", key1));
				return inner[key2];
			}
			set { this.SetValue(key1, key2, value); }
		}

		public void SetValue(TKey1 key1, TKey2 key2, TValue value)
		{
			IDictionary<TKey2, TValue> inner;
			if (!TryGetValue(key1, out inner) || inner == null)
			{
				inner = Gate.NotNull(this.factory());
				base[key1] = inner; // register
			}
			// An existing pair is overwritten, as a dictionary's indexer does.
			inner[key2] = value;
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Additional information
			info.AddValue("factory", this.factory);

			// Target infomartion
			base.GetObjectData(info, context);
		}
	}
}
