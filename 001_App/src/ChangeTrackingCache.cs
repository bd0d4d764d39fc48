/*
 * Keeps two keyed stores side by side, tracked collection handlers and plain cache entries, and
 * records every insertion or removal as an undo step on the transaction context taken from the
 * factory. Each change writes the dictionary and appends a ValueRestoreAction or
 * EntryRestoreAction that holds the previous and the new value, so Revert restores the earlier
 * state and Reapply repeats the change. Lookups check tracked handlers first and fall back to
 * cache entries. Both restore actions keep a reference to the live dictionary, so they act on
 * whatever it contains when undo or redo runs.
 */
using System;
using System.Collections.Generic;

[Serializable]
sealed class ChangeTrackingCache<TKey, TValue> where TValue : ContenedorReporteAsCalc
{
    /// <summary>
    /// Tracked handlers per key; TryGetValue, Remove and MarkRemoved consult this store before
    /// ColeccionOriginal.
    /// </summary>
    private readonly Dictionary<TKey, ManejadorColeccionAsCalc3DV2<TValue>> Coleccion;
    /// <summary>
    /// Plain entries per key; after MarkRemoved a key can remain here mapped to null.
    /// </summary>
    private readonly Dictionary<TKey, CacheEntry> ColeccionOriginal;
    /// <summary>
    /// Transaction context from Fabrica.GetContext(); every change recorded by this class is
    /// appended to it as a step.
    /// </summary>
    private readonly ManejadorTransaccionAsCalc Manejador;
    private readonly ManejadorFabricaAsCalc<ContenedorReporteAsCalc> Fabrica;
    internal ChangeTrackingCache(ManejadorFabricaAsCalc<ContenedorReporteAsCalc> Fabrica)
    {
        Manejador = Fabrica.GetContext();
        this.Fabrica = Fabrica;
        ColeccionOriginal = new Dictionary<TKey, CacheEntry>();
        Coleccion = new Dictionary<TKey, ManejadorColeccionAsCalc3DV2<TValue>>();
    }

    /// <summary>
    /// Returns the existing handler for the key; otherwise creates and registers one only when
    /// DescargarManejador is true, and returns null when it is false. BloquearData is passed
    /// through to the new handler.
    /// </summary>
    internal ManejadorColeccionAsCalc3DV2<TValue> GetOrCreateTracked(TKey Clave, bool BloquearData, bool DescargarManejador)
    {
        Coleccion.TryGetValue(Clave, out ManejadorColeccionAsCalc3DV2<TValue>? Resultado);

        if (Resultado != null) { return Resultado; }
        else
        {
            if (DescargarManejador)
            {
                ManejadorColeccionAsCalc3DV2<TValue> ImementoArtificial = new ManejadorColeccionAsCalc3DV2<TValue>(Fabrica, Manejador, BloquearData, false);

                #region Registro

                Coleccion[Clave] = ImementoArtificial;

                #region SentenciaReversible

                // Resultado is always null on this path, so the step's Original is null and Revert
                // removes the key instead of restoring a value.
                ManejadorColeccionAsCalc3DV2<TValue> ImementoOriginal = Resultado;

                var SentenciaInterfazLenguaje = new ValueRestoreAction(Coleccion, Clave, ImementoOriginal, ImementoArtificial);

                // Appended after the dictionary write, so the step describes a change that is
                // already applied.
                Manejador.AppendStep(SentenciaInterfazLenguaje);

                #endregion SentenciaReversible

                #endregion Registro

                return ImementoArtificial;
            }

            return null;
        }
    }

    /// <summary>
    /// Always replaces the entry, even when one exists; the earlier entry, or null, becomes the
    /// undo target, so undoing restores it or removes the key.
    /// </summary>
    internal CacheEntry GetOrCreateEntry(TKey Clave, bool BloqueoPH, object Alojada)
    {
        ColeccionOriginal.TryGetValue(Clave, out CacheEntry? Resultado);

        var Artificial = new CacheEntry(Alojada, BloqueoPH);

        #region Registro

        ColeccionOriginal[Clave] = Artificial;

        #region SentenciaReversible

        var Obsoleta = Resultado;

        var SentenciaInterfazLenguaje = new EntryRestoreAction(ColeccionOriginal, Clave, Obsoleta, Artificial);

        Manejador.AppendStep(SentenciaInterfazLenguaje);

        #endregion SentenciaReversible

        #endregion Registro

        return Artificial;
    }

    /// <summary>
    /// Tracked handlers take priority: if both stores hold the key, the result comes from the
    /// handler's Obtener() and the cache entry is ignored.
    /// </summary>
    internal bool TryGetValue(TKey Clave, out object Resultado)
    {
        if (Coleccion.TryGetValue(Clave, out ManejadorColeccionAsCalc3DV2<TValue>? Seguido))
        {
            Resultado = Seguido.Obtener();

            return true;
        }

        ColeccionOriginal.TryGetValue(Clave, out CacheEntry? Sentencia);

        if (Sentencia != null)
        {
            Resultado = Sentencia.Value;

            return true;
        }
        else
        {
            // Neither store holds the key, or its entry was set to null by MarkRemoved.
            Resultado = null!;

            return false;
        }
    }

    /// <summary>
    /// Removes from one store only: when a tracked handler exists, any cache entry under the same
    /// key stays in place. A missing key changes nothing and records no step.
    /// </summary>
    internal void Remove(TKey Clave)
    {
        Coleccion.TryGetValue(Clave, out ManejadorColeccionAsCalc3DV2<TValue>? Resultado);

        ColeccionOriginal.TryGetValue(Clave, out CacheEntry? Sentencia);

        if (Resultado != null)
        {
            #region Reverso

            // Nueva is null, so Reapply removes the key and Revert puts Resultado back.
            var SentenciaInterfazLenguaje = new ValueRestoreAction(Coleccion, Clave, Resultado, null);

            Manejador.AppendStep(SentenciaInterfazLenguaje);

            #endregion Reverso

            Coleccion.Remove(Clave);
        }
        else if (Sentencia != null)
        {
            #region Reverso

            var SentenciaInterfazLenguaje = new EntryRestoreAction(ColeccionOriginal, Clave, Sentencia, null);

            Manejador.AppendStep(SentenciaInterfazLenguaje);

            #endregion Reverso

            ColeccionOriginal.Remove(Clave);
        }
    }

    internal IEnumerable<ManejadorColeccionAsCalc3DV2<TValue>> GetTrackedValues()
    {
        return Coleccion.Values;
    }

    #region Reversible

    /// <summary>
    /// Returns false only when a tracked handler reports it is not removable; a missing key counts
    /// as success.
    /// </summary>
    internal bool MarkRemoved(TKey Clave)
    {
        Coleccion.TryGetValue(Clave, out ManejadorColeccionAsCalc3DV2<TValue>? Resultado);

        ColeccionOriginal.TryGetValue(Clave, out CacheEntry? Sentencia);

        if (Resultado != null)
        {
            Resultado.Obtener();

            if (Resultado.EsRemovible())
            {
                // The factory has to accept the removal; a refusal throws instead of returning
                // false, and no step is recorded.
                if (Fabrica.RemoveValue(Resultado))
                {
                    Coleccion.Remove(Clave);

                    #region Reverso

                    var SentenciaInterfazLenguaje = new ValueRestoreAction(Coleccion, Clave, Resultado, null);

                    Manejador.AppendStep(SentenciaInterfazLenguaje);

                    #endregion Reverso
                    return true;
                }
                else
                {
                    throw new Exception(StringDecoder.GetString(994995378));
                }
            }
            else
            {
                return false;
            }
        }
        else if (Sentencia != null)
        {
            // The key is kept with a null value rather than removed, so TryGetValue reports it as
            // missing while the key still exists in the dictionary.
            ColeccionOriginal[Clave] = null!;

            #region Reverso

            var SentenciaInterfazLenguaje = new EntryRestoreAction(ColeccionOriginal, Clave, Sentencia, null);

            Manejador.AppendStep(SentenciaInterfazLenguaje);

            #endregion Reverso

            return true;
        }
        else
        {
            // An unknown key counts as removed and no step is recorded.
            return true;
        }
    }

    #endregion Reversible

    /// <summary>
    /// Undo step for a cache entry: a null on either side means the key is absent in that state.
    /// </summary>
    private sealed class EntryRestoreAction : ChangeRecord2
    {
        private readonly Dictionary<TKey, CacheEntry> Coleccion;
        private readonly TKey Clave;
        private readonly CacheEntry Original;
        private readonly CacheEntry Nueva;

        internal EntryRestoreAction(Dictionary<TKey, CacheEntry> Coleccion, TKey Clave, CacheEntry Original, CacheEntry Nueva)
            : base(new ContenedorReporteAsCalc[0], null, null)
        {
            this.Coleccion = Coleccion;
            this.Clave = Clave;
            this.Original = Original;
            this.Nueva = Nueva;
        }

        internal override void Reapply()
        {
            if (Nueva == null)
            { Coleccion.Remove(Clave); }
            else
            { Coleccion[Clave] = Nueva; }
        }

        internal override void Revert()
        {
            if (Original == null)
            { Coleccion.Remove(Clave); }
            else
            { Coleccion[Clave] = Original; }
        }
    }

    /// <summary>
    /// Same restore logic as EntryRestoreAction, applied to the handler dictionary.
    /// </summary>
    private sealed class ValueRestoreAction : ChangeRecord2
    {
        private readonly Dictionary<TKey, ManejadorColeccionAsCalc3DV2<TValue>> Coleccion;
        private readonly TKey Clave;
        private readonly ManejadorColeccionAsCalc3DV2<TValue> Original;
        private readonly ManejadorColeccionAsCalc3DV2<TValue> Nueva;

        internal ValueRestoreAction(Dictionary<TKey, ManejadorColeccionAsCalc3DV2<TValue>> Coleccion, TKey Clave, ManejadorColeccionAsCalc3DV2<TValue> Original, ManejadorColeccionAsCalc3DV2<TValue> Nueva)
            : base(new ContenedorReporteAsCalc[0], null, null)
        {
            this.Coleccion = Coleccion;
            this.Clave = Clave;
            this.Original = Original;
            this.Nueva = Nueva;
        }

        internal override void Reapply()
        {
            if (Nueva == null)
            { Coleccion.Remove(Clave); }
            else
            { Coleccion[Clave] = Nueva; }
        }

        internal override void Revert()
        {
            if (Original == null)
            { Coleccion.Remove(Clave); }
            else
            { Coleccion[Clave] = Original; }
        }
    }

    /// <summary>
    /// Pairs a stored value with a flag; both are fixed at construction, and GetFlag returns the
    /// flag unchanged.
    /// </summary>
    [Serializable]
    internal sealed class CacheEntry
    {
        private object Alojada;
        private bool Bloqueo;

        internal CacheEntry(object Alojada, bool Bloqueo)
        {
            this.Alojada = Alojada;
            this.Bloqueo = Bloqueo;
        }

        public bool GetFlag()
        {
            return Bloqueo;
        }

        internal object Value
        {
            get { return Alojada; }
        }
    }
}
