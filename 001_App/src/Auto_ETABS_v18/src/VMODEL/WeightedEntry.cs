/*
 * Holds an amount, a weight, a BuildingLevel category and an index as a mutable value type, read
 * and changed only through paired getter and setter methods, with a text form showing amount and
 * weight.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using MathNet.Numerics.Distributions;
using devDept.Geometry;
using devDept.Eyeshot;
using System.Runtime;

namespace Auto_ETABS_v18.src.VMODEL
{
    [Serializable]
    internal struct WeightedEntry
    {
        private double amount;
        private double weight;
        private BuildingLevel category;
        private int index;

        internal WeightedEntry(
        double amountValue, double weightValue, BuildingLevel categoryValue, int indexValue)
        {
            amount = amountValue;
            weight = weightValue;
            category = categoryValue;
            index = indexValue;
        }

        internal double GetAmount()
        {
            return amount;
        }

        /// <summary>
        /// Because this is a struct, setters change only the instance they are called on; changing
        /// a copy taken from a list or a return value leaves the stored entry as it was.
        /// </summary>
        internal void SetAmount(double value)
        {
            amount = value;
        }

        internal double GetWeight()
        {
            return weight;
        }

        internal void SetWeight(double value)
        {
            weight = value;
        }

        internal BuildingLevel GetCategory()
        {
            return category;
        }

        internal void SetCategory(BuildingLevel value)
        {
            category = value;
        }

        internal int GetIndex()
        {
            return index;
        }

        internal void SetIndex(int value)
        {
            index = value;
        }

        /// <summary>
        /// Category and index are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return(

            StringDecoder.GetString(994831786) + amount + StringDecoder.GetString(994820992) + weight + StringDecoder.GetString(994832696));
        }
    }
}
