/// <summary>
/// Declares the delegate types that callbacks for buttons, button sets, grids, sliders, textboxes,
/// toggles and a web service result must match, so any method or lambda with the same parameters
/// and return type can be passed. The generic ones carry an ItemType, so a handler gets a typed
/// item without casting. Those returning bool hand a yes-or-no answer back, and the code that
/// invokes them decides what it means.
/// </summary>
public delegate void ZenmevelButtonClickDelegate(bool WasRightClick);
public delegate bool ZenmevelButtonSetItemClickedReversible<ItemType>(ItemType ClickedItem, bool PreviousValue);
public delegate void ZenmevelButtonSetItemClicked<ItemType>(ItemType ClickedItem, bool IsDoubleClick, bool IsRightClick);
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>(ItemType Item);
public delegate ZenmevelGUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>(ItemType Item);
public delegate void ZenmevelControlMouseoverDelegate();
public delegate void ZenmevelGridClickDelegate(int RowIndex, int ColumnIndex);
public delegate void ZenmevelGridMouseoverDelegate(int RowIndex, int ColumnIndex);
public delegate void ZenmevelHandleWebServiceResultDelegate(string ResultData);
public delegate string ZenmevelHorizontalSliderItemDelegate<ItemType>(ItemType Item);
public delegate void ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>(ItemType NewSelection);
public delegate int ZenmevelIntegerForTextboxDelegate(ZenmevelTextbox Requestor);
public delegate void ZenmevelLackOfMouseoverActivityDelegate();
public delegate bool ZenmevelProcessStringInputDelegate(string Input);
public delegate object ZenmevelSingleSelectItemDelegate<ItemType>(ItemType Item);
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<ItemType>(ItemType Item);
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<ItemType>(ItemType NewSelection);
public delegate bool ZenmevelToggleChangedDelegate(bool NewValue);
