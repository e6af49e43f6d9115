// Stand-in for Selectionator: a weighted random pick among items by each one's selection weight (UnityEngine.Random, so seeding works).
using System.Collections.Generic;

namespace Selectionator
{
    /// <summary>An item that can be picked; its weight says how likely it is against the others.</summary>
    public interface ISelectable
    {
        float SelectionWeight { get; set; }
        float GetSelectionWeight();
    }

    /// <summary>The point the weights are measured from.</summary>
    public enum SelectionPivot { Mean }

    /// <summary>Which of the items take part in a pick.</summary>
    public enum SelectionRange { All }

    public class Selector
    {
        /// <summary>The game uses only Mean over All: every item, by its own weight.</summary>
        public Selector(SelectionPivot pivot, SelectionRange range)
        {
        }

        /// <summary>
        /// Picks one item of all of them, each with a chance of its weight over the sum of the weights;
        /// an item of weight 0 (or less) is never picked. With no positive weight there is nothing to pick: default.
        /// </summary>
        public T Single<T>(List<T> items) where T : ISelectable
        {
            float[] weights = new float[items.Count];
            float total = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                weights[i] = items[i] == null ? 0f : System.Math.Max(0f, items[i].GetSelectionWeight());
                total += weights[i];
            }
            if (total <= 0f) return default(T);

            float roll = UnityEngine.Random.Range(0f, total);
            T last = default(T);
            for (int i = 0; i < items.Count; i++)
            {
                if (weights[i] <= 0f) continue;
                last = items[i];
                if (roll < weights[i]) return items[i];
                roll -= weights[i];
            }
            // Rounding may leave the roll a hair past the last positive weight.
            return last;
        }
    }
}
