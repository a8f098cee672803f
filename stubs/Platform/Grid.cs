// Stand-in for the missing platform's grid (namespace Welririx.UI.Web.Controls): a grid bound to a
// component collection shows its items as rows, and posts the selected, added, changed and deleted
// rows as a GridState. Written from the callers in src/; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls {

    public class GridColumn : Control {
        public string Bind { get; set; }
        public string Text { get; set; }
        /// <summary>The applet method the cell's lookup button runs.</summary>
        public string Method { get; set; }
    }

    /// <summary>A grid. Bind names the collection ("CompId" or "CompId.Path"), DataKey the items' key property;
    /// the *Method properties name the applet methods that a selected (opened), added, changed or deleted row runs.</summary>
    [ParseChildren(false)]
    public class Grid : WebControl {
        private GridState m_state;

        public string Bind { get; set; }
        public string DataKey { get; set; }
        /// <summary>In a search view: the collection class the search loads.</summary>
        public string Moniker { get; set; }
        public string SelectMethod { get; set; }
        /// <summary>The applet method a double-click on a row runs.</summary>
        public string DoubleClickMethod { get; set; }
        public string AddMethod { get; set; }
        public string UpdateMethod { get; set; }
        public string DeleteMethod { get; set; }
        public bool MultiSelect { get; set; }
        public string SortColumn { get; set; }
        public bool SortAscending { get; set; }

        public IList<GridColumn> Columns { get { return Controls.OfType<GridColumn>().ToList(); } }

        public GridState State { get { return m_state ?? (m_state = new GridState(this)); } }

        public Result AddData(DataTablePager data) { return State.AddData(data); }
        public string AddRow() { return State.AddRow(); }
        public void SetCellData(string rowId, string colId, object value) { State.SetCellData(rowId, colId, value); }
        public void SetCellValueList(string rowId, string colId, ListDictionary options, string selected) { State.SetCellValueList(rowId, colId, options, selected); }
    }

    public class GridState {
        public const string EditorRecord = "_EDITOR_RECORD_";
        private readonly Grid m_grid;
        private readonly List<GridRow> m_rows = new List<GridRow>();

        internal GridState(Grid grid) {
            m_grid = grid;
            SelectedRows = new GridRowCollection();
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            DeletedKeys = new ArrayList();
            Columns = new GridColumnCollection(grid);
        }

        /// <summary>Where the rows come from: the bound collection (set by the portal when it draws the grid).</summary>
        internal Func<IEnumerable> Source;

        /// <summary>The collection the rows were last drawn from.</summary>
        internal object DrawnSource;

        public string ID { get { return m_grid.ID; } }
        public string Bind { get { return m_grid.Bind; } }
        public Grid Grid { get { return m_grid; } }
        public GridColumnCollection Columns { get; private set; }
        /// <summary>The rows as the grid shows them: by the cells of its sort column when one is set.</summary>
        public IList<GridRow> Rows {
            get {
                if (m_grid.SortColumn == null) return m_rows;
                Func<GridRow, object> by = r => r.Cells[m_grid.SortColumn] == null ? null : r.Cells[m_grid.SortColumn].Value;
                var cmp = Comparer<object>.Create((a, b) => Welririx.Core.Data.IDOperativeByCommonID.Compare(a, b));
                List<GridRow> sorted = (m_grid.SortAscending ? m_rows.OrderBy(by, cmp) : m_rows.OrderByDescending(by, cmp)).ToList();
                m_rows.Clear();
                m_rows.AddRange(sorted);
                return m_rows;
            }
        }
        public object SelectedKey { get; set; }
        public GridRowCollection SelectedRows { get; private set; }
        public GridRowCollection AddedRows { get; private set; }
        public GridRowCollection UpdatedRows { get; private set; }
        public IList DeletedKeys { get; private set; }

        /// <summary>Redraws the rows from the bound collection, and again when the view is next drawn (the
        /// collection may be loaded after the call).</summary>
        public Result Refresh(bool reload) {
            DrawnSource = null;
            if (Source == null) return Result.Success;
            IEnumerable items = Source();
            m_rows.Clear();
            if (items != null)
                foreach (object item in items) {
                    var row = new GridRow(this, Component.GetPath(item, m_grid.DataKey ?? "PrimaryKey"));
                    foreach (GridColumn c in m_grid.Columns) row.Cells.Add(new GridCell(c, CellValue(item, c.Bind)));
                    m_rows.Add(row);
                }
            return Result.Success;
        }

        /// <summary>A cell's value: the column's Bind path on the item; a path may start with the item's class name ("InspectionType.Code").</summary>
        private static object CellValue(object item, string bind) {
            if (bind == null) return null;
            object v = Component.GetPath(item, bind);
            int dot = bind.IndexOf('.');
            if (v == null && dot > 0 && bind.Substring(0, dot) == item.GetType().Name) v = Component.GetPath(item, bind.Substring(dot + 1));
            return v;
        }

        /// <summary>Marks the row with that key as the selected one.</summary>
        public Result Select(object key) {
            GridRow row = m_rows.FirstOrDefault(r => Converter.CastToString(r.Key) == Converter.CastToString(key));
            if (row == null) return new Result(1, ResultSeverity.Error, "No row " + key + " in " + ID + ".");
            if (!m_grid.MultiSelect) SelectedRows.Clear();
            if (!SelectedRows.Contains(row)) SelectedRows.Add(row);
            SelectedKey = row.Key;
            return Result.Success;
        }

        /// <summary>The pending added, changed and deleted rows are taken into the grid (new empty lists, so a
        /// handler that accepts the edits while it walks the posted rows walks on).</summary>
        public Result AcceptEdits() {
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            DeletedKeys = new ArrayList();
            return Result.Success;
        }

        /// <summary>A new row posted by the grid's editor.</summary>
        public GridRow NewRow(object key) {
            var row = new GridRow(this, key);
            foreach (GridColumn c in m_grid.Columns) row.Cells.Add(new GridCell(c, null));
            return row;
        }

        public void SetCellValue(string rowId, object column, object value) {
            GridRow row = EditorRow(rowId);
            if (row == null) return;
            var col = column as GridColumn;
            GridCell cell = row.Cells.Cast<GridCell>().FirstOrDefault(c => c.Column == col || c.Column.ID == Converter.CastToString(column));
            if (cell != null) cell.Value = value;
        }

        private GridRow m_editor;

        /// <summary>The row open in the grid's editor (what a cell lookup writes into before the row is posted).</summary>
        public GridRow Editor { get { return m_editor ?? (m_editor = NewRow(null)); } }

        internal void CloseEditor() { m_editor = null; }

        private GridRow EditorRow(string rowId) {
            if (rowId == EditorRecord) return UpdatedRows.Count > 0 ? UpdatedRows[UpdatedRows.Count - 1] : AddedRows.Count > 0 ? AddedRows[AddedRows.Count - 1] : Editor;
            return m_rows.FirstOrDefault(r => Converter.CastToString(r.Key) == rowId);
        }

        /// <summary>The component with that key in the collection (null when none).</summary>
        public Result FindSelectedComponent(object key, IComponentCollection collection, out IComponent component) {
            component = null;
            if (collection == null) return Result.NoDataFound;
            return collection.FindByKey(key, ref component);
        }

        public void ClearData() { m_rows.Clear(); SelectedRows.Clear(); SelectedKey = null; }

        /// <summary>The selected key and the cells of the first selected row (what the host prints for a popup that closes with it).</summary>
        public override string ToString() {
            if (SelectedKey == null) return "";
            string cells = SelectedRows.Count == 0 ? "" : string.Join(" | ", SelectedRows[0].Cells.Cast<GridCell>().Select(c => c.Column.ID + "=" + Converter.CastToString(c.Value)));
            return Converter.CastToString(SelectedKey) + " (" + cells + ")";
        }

        /// <summary>Rows from a query result: the first column is the key; cells by column ID, Bind or data column name.</summary>
        public Result AddData(DataTablePager data) {
            foreach (DataRow r in data.Rows) {
                var row = new GridRow(this, r[0]);
                foreach (GridColumn c in m_grid.Columns) {
                    string name = data.Columns.Contains(c.ID) ? c.ID : c.Bind != null && data.Columns.Contains(c.Bind) ? c.Bind : null;
                    row.Cells.Add(new GridCell(c, name == null ? null : r[name]));
                }
                m_rows.Add(row);
            }
            return Result.Success;
        }

        public string AddRow() {
            string id = "row" + m_rows.Count;
            var row = NewRow(id);
            m_rows.Add(row);
            return id;
        }

        public void SetCellData(string rowId, string colId, object value) {
            GridRow row = EditorRow(rowId);
            if (row == null) return;
            GridCell cell = row.Cells[colId];
            if (cell != null) cell.Value = value;
        }

        public void SetCellValueList(string rowId, string colId, ListDictionary options, string selected) {
            SetCellData(rowId, colId, selected);
            GridRow row = EditorRow(rowId);
            if (row != null && row.Cells[colId] != null) row.Cells[colId].Options = options;
        }

        public class GridRow {
            internal GridRow(GridState state, object key) { Key = key; Cells = new GridCellCollection(); }
            public object Key { get; set; }
            public GridCellCollection Cells { get; private set; }
            /// <summary>The component the row was bound into (posted rows).</summary>
            public IComponent Item { get; set; }
        }

        public class GridCell {
            internal GridCell(GridColumn column, object value) { Column = column; Value = value; }
            public GridColumn Column { get; private set; }
            public object Value { get; set; }
            public ListDictionary Options { get; set; }
        }
    }

    public class GridRowCollection : CollectionBase {
        public GridState.GridRow this[int index] { get { return (GridState.GridRow)List[index]; } }
        internal void Add(GridState.GridRow row) { List.Add(row); }
        internal bool Contains(GridState.GridRow row) { return List.Contains(row); }
    }

    public class GridCellCollection : CollectionBase {
        public GridState.GridCell this[int index] { get { return (GridState.GridCell)List[index]; } }
        /// <summary>The cell of the column with that ID, else of the column with that Bind.</summary>
        public GridState.GridCell this[string idOrBind] {
            get {
                var cells = List.Cast<GridState.GridCell>().ToList();
                return cells.FirstOrDefault(c => c.Column.ID == idOrBind) ?? cells.FirstOrDefault(c => c.Column.Bind == idOrBind);
            }
        }
        internal void Add(GridState.GridCell cell) { List.Add(cell); }
    }

    public class GridColumnCollection : IEnumerable {
        private readonly Grid m_grid;
        internal GridColumnCollection(Grid grid) { m_grid = grid; }
        public int Count { get { return m_grid.Columns.Count; } }
        public GridColumn this[int index] { get { return m_grid.Columns[index]; } }
        public GridColumn this[string id] { get { return m_grid.Columns.FirstOrDefault(c => c.ID == id); } }
        public IEnumerator GetEnumerator() { return m_grid.Columns.GetEnumerator(); }
    }
}
