// Stand-in for the host scheduling engine's products and their stock (the engine is a desktop
// program that is not here).
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class UserDefinedField : IUserDefinedField
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public TUserDefinedValueType ValueType { get; set; }
    }

    public class UserDefinedFieldList : List<UserDefinedField>, IUserDefinedFieldList
    {
        public IUserDefinedField GetUserDefinedField(int index) { return this[index]; }
    }

    public class ProductList : List<Product>, IProductList
    {
        public IProduct GetProduct(int index) { return this[index]; }
        public int ProductCount { get { return Count; } }
    }

    /// <summary>
    /// A product with its units and its stock on hand: free stock, and stock reserved for orders.
    /// </summary>
    public class Product : IProduct, IInventoryOnhandInfo
    {
        public string Code { get; set; }
        public string ConfigCode { get; set; } = "";
        public string GroupCode { get; set; }
        public string Code1 { get; set; }
        public string Code2 { get; set; }
        public string Code3 { get; set; }
        public string Code4 { get; set; }
        public string Code5 { get; set; }
        public string ProductionGroup { get; set; }
        public double Numerator_1 { get; set; } = 1;
        public double Denominator_1 { get; set; } = 1;
        public double Numerator_2 { get; set; } = 1;
        public double Denominator_2 { get; set; } = 1;
        public double Onhand;
        /// <summary>
        /// Stock reserved for an order, by order number and control.
        /// </summary>
        public Dictionary<string, double> Reserved = new Dictionary<string, double>();
        /// <summary>
        /// The values of the engine's user-defined fields, in their order.
        /// </summary>
        public List<string> FieldValues = new List<string>();
        internal UserDefinedFieldList Fields = new UserDefinedFieldList();

        public IInventoryOnhandInfo InventoryOnhandInfo { get { return this; } }
        public IUserDefinedFieldList UserDefinedFields { get { return Fields; } }

        internal void Prepare(List<string> fieldNames)
        {
            for (int i = 0; i < fieldNames.Count; i++)
            {
                string value = i < FieldValues.Count ? FieldValues[i] : "";
                double number;
                Fields.Add(new UserDefinedField { Name = fieldNames[i], Value = value, ValueType = double.TryParse(value, out number) ? TUserDefinedValueType.uvtNumeric : TUserDefinedValueType.uvtText });
            }
        }

        private static string Key(string OrderNo, int OrderControl)
        {
            return OrderNo + "#" + OrderControl;
        }

        public double GetRemainingFreeInventoryOnhandInfoQuantity()
        {
            return Onhand;
        }

        public double GetReservedInventoryOnhandQuantity(string OrderNo, int OrderControl)
        {
            double quantity;
            return Reserved.TryGetValue(Key(OrderNo, OrderControl), out quantity) ? quantity : 0;
        }

        public void DecreaseRemainingQuantitiy(double Quantity, bool Reserved, string OrderNo, int OrderControl)
        {
            IncreaseRemainingQuantitiy(-Quantity, Reserved, OrderNo, OrderControl);
        }

        public void IncreaseRemainingQuantitiy(double Quantity, bool Reserved, string OrderNo, int OrderControl)
        {
            if (Reserved)
            {
                this.Reserved[Key(OrderNo, OrderControl)] = GetReservedInventoryOnhandQuantity(OrderNo, OrderControl) + Quantity;
            }
            else
            {
                Onhand += Quantity;
            }
        }
    }
}
