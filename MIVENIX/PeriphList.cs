/*
 * A static registry of peripherals. addPeriph locks the list and drops an item whose Id is already
 * listed, so the first item with that Id stays.
 */
using System.Collections.Generic;

namespace MIVENIX
{
    public class PeriphList
    {
        static List<Periph> _periphs = new List<Periph>();
        public static List<Periph> periphs { get { return PeriphList._periphs; } }
        public static void addPeriph(Periph item)
        {
            lock (_periphs)
            {
                foreach (MIVENIX.Periph periph in _periphs)
                {
                    if (periph.Id == item.Id)
                        return;
                }
                _periphs.Add(item);
            }
        }
    }
}
