/*
 * Keeps up to four CardData readings in memory, keyed by person number 1 to 4, behind a single
 * process-wide instance. Every per-slot member rejects numbers outside that range with
 * ArgumentException before touching storage. Dictionary access happens inside a lock on the same
 * static object that guards creation of the instance, so calls from different threads are
 * serialized. Slots are independent: filling or clearing one leaves the others untouched.
 */
using System;
using System.Collections.Generic;

namespace CelikWordAddin.Models
{
    /// <summary>
    /// Keš za podatke sa lične karte.
    /// Čuva do 4 očitane lične karte u memoriji.
    /// </summary>
    public class CardDataCache
    {
        /// <summary>
        /// Keys are person numbers; a slot that was never set, or was cleared, has no key at all.
        /// </summary>
        private readonly Dictionary<int, CardData> _cache;
        private static readonly object _lock = new object();
        private static CardDataCache _instance;

        public static CardDataCache Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new CardDataCache();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so the Instance property is the only way to obtain the cache.
        /// </summary>
        private CardDataCache()
        {
            _cache = new Dictionary<int, CardData>();
        }

        public void SetCardData(int personNumber, CardData cardData)
        {
            if (personNumber < 1 || personNumber > 4)
            {
                throw new ArgumentException("Broj osobe mora biti između 1 i 4.", nameof(personNumber));
            }

            lock (_lock)
            {
                // Indexer assignment replaces any earlier card in the slot instead of throwing on
                // a duplicate key. A null cardData is stored as is, after which HasCardData
                // returns true while GetCardData returns null.
                _cache[personNumber] = cardData;
            }
        }

        public CardData GetCardData(int personNumber)
        {
            if (personNumber < 1 || personNumber > 4)
            {
                throw new ArgumentException("Broj osobe mora biti između 1 i 4.", nameof(personNumber));
            }

            lock (_lock)
            {
                if (_cache.ContainsKey(personNumber))
                {
                    // Returns the stored object itself, so a caller's changes to it are seen by
                    // every later reader of that slot.
                    return _cache[personNumber];
                }
                // An empty slot yields null rather than an exception.
                return null;
            }
        }

        public bool HasCardData(int personNumber)
        {
            if (personNumber < 1 || personNumber > 4)
            {
                throw new ArgumentException("Broj osobe mora biti između 1 i 4.", nameof(personNumber));
            }

            lock (_lock)
            {
                return _cache.ContainsKey(personNumber);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _cache.Clear();
            }
        }

        public void ClearCardData(int personNumber)
        {
            if (personNumber < 1 || personNumber > 4)
            {
                throw new ArgumentException("Broj osobe mora biti između 1 i 4.", nameof(personNumber));
            }

            lock (_lock)
            {
                // Clearing an empty slot does nothing.
                if (_cache.ContainsKey(personNumber))
                {
                    _cache.Remove(personNumber);
                }
            }
        }
    }
}
