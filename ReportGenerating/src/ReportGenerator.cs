/*
 * Fills NPOI spreadsheet templates (.xls or .xlsx) from DataTables. AnalizeReport scans string
 * cells that start with "{", plus header and footer text, and builds a ReportStructure of groups,
 * counters, parameter cells, formulas and the data row. ProcessReport then substitutes parameters,
 * sorts the view by group fields, and for each record inserts group header rows and one or more
 * copies of the data row below the template, filled through DataMap. Finally the group template
 * rows are removed and the generated rows are shifted up into the template area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System.Collections.Specialized;

namespace ReportGenerating
{
    public class ReportGenerator
    {
        /// <summary>
        /// These defaults (splitting off, a 1024-character limit and the "&lt;#Split#&gt;" marker)
        /// are passed to every DataMap that ProcessReport creates.
        /// </summary>
        bool splitLongTextCells = false;
        int maxSplitLength = 1024;
        string newCellSplitter = "<#Split#>";
        /// <summary>
        /// The collections start empty; callers fill parameters, type mappings and sort fields
        /// before generating.
        /// </summary>
        public ReportGenerator()
        {
            ReportParameters = new List<ReportParameter>();
            AdditionalSortFields = new StringCollection();
            ColumnTypeMappings = new Dictionary<string, Type>();
        }

        public bool SplitLongTextCells
        {
            get { return splitLongTextCells; }
            set { splitLongTextCells = value; }
        }

        public int MaxSplitLength
        {
            get { return maxSplitLength; }
            set { maxSplitLength = value; }
        }

        public string NewCellSplitter
        {
            get { return newCellSplitter; }
            set { newCellSplitter = value; }
        }

        /// <summary>
        /// When set, this text is removed from each group name before the name is used as a sort
        /// field, so the sort column can differ from the group column.
        /// </summary>
        public string RemovedStringInGroupNameForSorting { get; set; }

        public ICollection<ReportParameter> ReportParameters { get; private set; }

        /// <summary>
        /// Data columns mapped to double or int are written as numbers, and those mapped to bool
        /// are written as booleans, when their text parses.
        /// </summary>
        public Dictionary<string, Type> ColumnTypeMappings { get; private set; }

        /// <summary>
        /// These fields are appended after the group fields in the DataView sort expression.
        /// </summary>
        public StringCollection AdditionalSortFields { get; private set; }

        /// <summary>
        /// Поиск параметра среди таблицы и вставка его параметра в список "ссылок".
        /// </summary>
        private void FindParametersinHeaderFooter(ReportStructure reportStructure, IHeaderFooter headerFooter)
        {
            // Only the header or footer parts that contain the marker are recorded; their text is
            // replaced later, in ProcessReportParameters.
            if (!string.IsNullOrEmpty(headerFooter.Center) && headerFooter.Center.Contains("{Parameter:"))
            {
                reportStructure.HeaderFooters.Add(new HeaderFooterLink(headerFooter, HeaderFooterLink.Position.Center));
            }
            if (!string.IsNullOrEmpty(headerFooter.Left) && headerFooter.Left.Contains("{Parameter:"))
            {
                reportStructure.HeaderFooters.Add(new HeaderFooterLink(headerFooter, HeaderFooterLink.Position.Left));
            }
            if (!string.IsNullOrEmpty(headerFooter.Right) && headerFooter.Right.Contains("{Parameter:"))
            {
                reportStructure.HeaderFooters.Add(new HeaderFooterLink(headerFooter, HeaderFooterLink.Position.Right));
            }
        }

        /// <summary>
        /// Анализирует структуру отчета.
        /// </summary>
        private ReportStructure AnalizeReport(ISheet sheet)
        {
            var reportStructure = new ReportStructure();

            FindParametersinHeaderFooter(reportStructure, sheet.Header);
            FindParametersinHeaderFooter(reportStructure, sheet.Footer);

            // The enumerators visit only rows and cells that exist in the sheet, so blank gaps are
            // skipped.
            var rowEnum = sheet.GetRowEnumerator();
            rowEnum.Reset();
            while (rowEnum.MoveNext())
            {
                var currentRow = rowEnum.Current as IRow;

                var cellEnum = currentRow.GetEnumerator();
                cellEnum.Reset();
                while (cellEnum.MoveNext())
                {
                    var cell = cellEnum.Current as ICell;
                    // Only string cells are examined, so markers inside numeric or formula cells
                    // are ignored.
                    if (cell.CellType != CellType.String)
                        continue;
                    
                    var cellValue = cell.StringCellValue;
                    if (!cellValue.StartsWith("{"))
                        continue;

                    // The order of checks matters. Group and Counter markers must be at the start
                    // of the cell, while Parameter and Formula markers match anywhere, so a cell
                    // that contains "{Parameter:" is a parameter cell even if it also contains a
                    // formula marker.
                    if (cellValue.StartsWith("{Group:"))
                    {
                        Group group = new Group(cellValue.Replace("{Group:", "").Replace("}", ""));
                        group.Row = currentRow;
                        group.Cell = cell;
                        reportStructure.Groups.Add(group);
                    }
                    else if (cellValue.StartsWith("{Counter:"))
                    {
                        Counter counter = new Counter(cellValue.Replace("{Counter:", "").Replace("}", ""));
                        counter.Row = currentRow;
                        counter.Cell = cell;
                        reportStructure.Counters.Add(counter);
                    }
                    else if (cellValue.Contains("{Parameter:"))
                    {
                        ParameterCell parameter = new ParameterCell();
                        parameter.Row = currentRow;
                        parameter.Cell = cell;
                        reportStructure.ParameterCells.Add(parameter);
                    }
                    // Формула привязанная к отчёту, не к строке или ячейке.
                    else if (cellValue.Contains("{Formula:"))
                    {
                        var formula = new ReportFormula(cellValue.Replace("{Formula:", "").Replace("}", ""), currentRow, cell);
                        reportStructure.Formulas.Add(formula);
                    }
                    else
                    {
                        // The first row that holds a plain column marker becomes the data row.
                        // Plain markers found on later rows still join this row's column list,
                        // each keeping its own cell.
                        if (reportStructure.ReportRow == null)
                        {
                            var reportRow = new ReportRow();
                            reportRow.Row = currentRow;
                            reportStructure.ReportRow = reportRow;
                        }

                        var column = new Column();
                        column.DataColumnName = cellValue.Replace("{", "").Replace("}", "");
                        column.Cell = cell;
                        // For a cell "{Total_Formula:FP:B5*2}" the formula text becomes "FP:B5*2"
                        // and DataColumnName becomes "{Total_Formula:". The column is then skipped
                        // by DataMap and never read from the data.
                        if (Regex.IsMatch(cellValue, @"{\w*\d*_Formula:"))
                        {
                            var formula = new ReportFormula(Regex.Replace(cellValue, @"{\w*\d*_Formula:", "").Replace("}", ""), currentRow, cell);
                            column.Formula = formula;
                            column.DataColumnName = Regex.Match(cellValue, @"{\w*\d*_Formula:").Value;
                        }
                        reportStructure.ReportRow.Columns.Add(column);
                    }
                }
            }
            
            return reportStructure;
        }

        /// <summary>
        /// Генерирует отчет.
        /// </summary>
        /// <param name="templateStream">Входной поток шаблона отчета</param>
        /// <param name="outputStream">Выходной поток готового отчета</param>
        /// <param name="dataTables">Входные данные</param>
        public void GenerateReport(Stream templateStream, Stream outputStream, DataTable[] dataTables, bool isXlsx)
        {
            var workbook = GenerateReport(templateStream, dataTables, isXlsx);

            // Пишем в буфер отчёт из объекта класса workbook
            workbook.Write(outputStream);
        }

        /// <summary>
        /// Sheet i is filled from dataTables[i], so the array needs at least as many tables as the
        /// workbook has sheets.
        /// </summary>
        private IWorkbook GenerateReport(Stream templateStream, DataTable[] dataTables, bool isXlsx)
        {
            IWorkbook templateWorkbook;
            if (!isXlsx)
                templateWorkbook = new HSSFWorkbook(templateStream, true);
            else
                templateWorkbook = new XSSFWorkbook(templateStream);


            for (int i = 0; i < templateWorkbook.NumberOfSheets; i++)
            {
                var sheet = templateWorkbook.GetSheetAt(i);
                ReportStructure reportStructure = AnalizeReport(sheet);
                ProcessReport(templateWorkbook, sheet, dataTables[i], reportStructure);
                // Formulas written here have no cached results, so the sheet is flagged for Excel
                // to recompute them on open.
                sheet.ForceFormulaRecalculation = true;
            }

            return templateWorkbook;
        }

        public void GenerateReadonlyReport(Stream templateStream, Stream outputStream, DataTable[] dataTables)
        {
            // Always takes the xlsx path, so the template must be an .xlsx file; the cast to
            // XSSFWorkbook depends on that.
            var templateWorkbook = GenerateReport(templateStream, dataTables, true) as XSSFWorkbook;

            ProtectWorkbook(templateWorkbook);

            templateWorkbook.Write(outputStream);
        }

        public void GenerateReport(Stream templateStream, Stream outputStream, DataTable[] dataTables)
        {
            // This overload without a format flag uses the .xls format.
            GenerateReport(templateStream, outputStream, dataTables, false);
        }

        /// <summary>
        /// Генерирует отчет.
        /// </summary>
        /// <param name="templateStream">Входной поток шаблона отчета</param>
        /// <param name="outputStream">Выходной поток готового отчета</param>
        /// <param name="dataTable">Входные данные</param>
        public void GenerateReport(Stream templateStream, Stream outputStream, DataTable dataTable)
        {
             GenerateReport(templateStream, outputStream, dataTable, false);
        }

        public void GenerateReadonlyReport(Stream templateStream, Stream outputStream, DataTable dataTable)
        {
            var templateWorkbook = GenerateReport(templateStream, dataTable, true) as XSSFWorkbook;
            ProtectWorkbook(templateWorkbook);
            templateWorkbook.Write(outputStream);
        }

        private void ProtectWorkbook(XSSFWorkbook templateWorkbook)
        {
            // Protection is applied only after generation, so all cells are filled before every
            // sheet is locked.
            int count = templateWorkbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                var sheet = templateWorkbook.GetSheetAt(i);
                sheet.ProtectSheet("<SHEET_PROTECTION_PASSWORD>");
            }
        }

        public void GenerateReport(Stream templateStream, Stream outputStream, DataTable dataTable, bool isXlsx)
        {
            // Обрабатываем шаблон отчета
            var templateWorkbook = GenerateReport(templateStream, dataTable, isXlsx);

            templateWorkbook.Write(outputStream);
        }

        private IWorkbook GenerateReport(Stream templateStream, DataTable dataTable, bool isXlsx)
        {
            IWorkbook templateWorkbook;
            if (!isXlsx)
                templateWorkbook = new HSSFWorkbook(templateStream, true);
            else
                templateWorkbook = new XSSFWorkbook(templateStream);

            // Only the first sheet is analysed and filled; any other sheets are written as they
            // were loaded.
            var sheet = templateWorkbook.GetSheetAt(0);
            ReportStructure reportStructure = AnalizeReport(sheet);
            ProcessReport(templateWorkbook, sheet, dataTable, reportStructure);
            sheet.ForceFormulaRecalculation = true;

            return templateWorkbook;
        }
    
        /// <summary>
        /// Анализ и обработка отчёта.
        /// </summary>
        private void ProcessReport(IWorkbook workbook, ISheet sheet, DataTable table, ReportStructure reportStructure)
        {
            // Parameters are replaced even when the sheet has no data row.
            ProcessReportParameters(reportStructure);

            // Without a data row nothing else happens: no formulas, no cleanup and no shift.
            // MaxRow and MinRow read the data row, so they need it.
            if (reportStructure.ReportRow == null)
                return;

            var currentValues = new Dictionary<string, string>();
            var counterValues = new Dictionary<string, int>();

            // Every counter starts at 1. A counter whose name matches a group is reset to 1
            // whenever that group's value changes.
            foreach (var counter in reportStructure.Counters)
                counterValues[counter.Name] = 1;
            // A counter named "CurrentPlanningTransfer" switches every counter to chain numbering,
            // which reads the TransferChain column.
            bool BOPlanningTransfer = counterValues.ContainsKey("CurrentPlanningTransfer");
            // Maps the first Guid of a chain to the next sub-number within that chain.
            var chainsCounterMap = new Dictionary<Guid, int>(); // Номер родительской задачи - номер

            // Output rows are inserted below the last template row (the data row or a group row);
            // the index advances by one for each inserted row.
            var newRowsStart = reportStructure.MaxRow + 1; // к этому номер необходимо прибавлять единицу каждый раз при добавлении новой строки

            var dataView = table.DefaultView;

            // Сортировка
            List<string> sortingFields = new List<string>();
            foreach (var group in reportStructure.Groups)
            {
                var fieldWithoutRemovedString = string.IsNullOrEmpty(this.RemovedStringInGroupNameForSorting) ? group.GroupName : group.GroupName.Replace(RemovedStringInGroupNameForSorting, "");
                sortingFields.Add(fieldWithoutRemovedString);
            }
            foreach (var additionalSortField in AdditionalSortFields)
                sortingFields.Add(additionalSortField);

            // Groups come first, in template scan order (row by row, then cell by cell), followed
            // by the extra fields. Groups Region and City plus the extra field Name give
            // "Region,City,Name".
            dataView.Sort = string.Join(",", sortingFields.ToArray());

            var itemsEnumerator = dataView.GetEnumerator();
            while (itemsEnumerator.MoveNext())
            {
                // Создаём одну или несколько новых строк в зависимости от данных
                var dataRow = (System.Data.DataRowView)itemsEnumerator.Current;

                bool groupChanged = false;
                foreach (var group in reportStructure.Groups)
                {
                    string groupValue = dataRow[group.GroupName].ToString();
                    // Once an outer group has changed, every inner group is treated as changed
                    // too, so its header row is repeated even if its value is the same.
                    if (!groupChanged && currentValues.ContainsKey(group.GroupName) && currentValues[group.GroupName] == groupValue)
                        continue;

                    // An empty group value gets no header row, but it is still stored and still
                    // resets the matching counters.
                    if (!string.IsNullOrEmpty(groupValue))
                    {
                        var newRow = CloneRow(workbook, sheet, newRowsStart++, group.Row, null);
                        var cell = newRow.GetCell(group.Cell.ColumnIndex) ?? newRow.CreateCell(group.Cell.ColumnIndex);
                        SetCellValue(cell, groupValue);
                    }
                    currentValues[group.GroupName] = groupValue; // для того, чтобы не добавлять новый заголовок следующий раз
                    groupChanged = true;

                    foreach (var counter in reportStructure.Counters)
                    {
                        if (counter.Name == group.GroupName)
                            counterValues[counter.Name] = 1;
                    }
                }

                // Добавляем строки
                var colNumToCellStyleDict = new Dictionary<int, ICellStyle>();
                var dataMap = new DataMap(SplitLongTextCells, MaxSplitLength, NewCellSplitter);
                // Formula columns are left out because their cells get a formula from
                // GetCurrentCellFormula instead of data.
                dataMap.Fill(dataRow, reportStructure.ReportRow.Columns.Where(e => e.Formula == null).ToArray());
                // One sheet row is written per piece of the tallest column. With splitting on and
                // every value empty, RowsCount is 0 and the record adds no rows.
                for (int i = 0; i < dataMap.RowsCount; i++)
                {
                    var newRow = CloneRow(workbook, sheet, newRowsStart++, reportStructure.ReportRow.Row, colNumToCellStyleDict);
                    
                    // Счётчики
                    if (i == 0)
                    {
                        // Counters are filled only on a record's first sub-row; the later sub-rows
                        // get empty counter cells, and the counter column is merged below.
                        foreach (var counter in reportStructure.Counters)
                        {
                            var cell = newRow.GetCell(counter.Cell.ColumnIndex) ?? newRow.CreateCell(counter.Cell.ColumnIndex);
                            if (BOPlanningTransfer)
                            {
                                var chain = dataRow["TransferChain"].ToString();
                                var parentTaskGuid = Guid.Empty;
                                var success = false;
                                // If the parent Guid (the part before the first dot) is already
                                // known, the cell gets the parent's number and a sub-number.
                                // Example: the parent row wrote 3, so the counter is now 4; the
                                // child gets "3.2" when the map holds 2, and the map then becomes
                                // 3. The counter itself does not advance.
                                if (chain.Contains("."))
                                {
                                    parentTaskGuid = new Guid(chain.Split('.')[0]);

                                    if (chainsCounterMap.ContainsKey(parentTaskGuid))
                                    {
                                        var number = string.Format("{0}.{1}", counterValues[counter.Name] - 1, chainsCounterMap[parentTaskGuid]);
                                        SetCellValue(cell, number);
                                        chainsCounterMap[parentTaskGuid]++;
                                        success = true;
                                    }
                                }
                                if (!success)
                                {
                                    // A chain with no dot, or whose parent is not yet known,
                                    // registers that Guid with sub-number 1 and takes the next
                                    // plain number. new Guid throws if the text is not a Guid.
                                    parentTaskGuid = parentTaskGuid != Guid.Empty ? parentTaskGuid : new Guid(chain);
                                    chainsCounterMap[parentTaskGuid] = 1;
                                    SetCellValue(cell, counterValues[counter.Name].ToString());
                                    counterValues[counter.Name]++;
                                }
                            }
                            else
                                SetCellValue(cell, counterValues[counter.Name]++);
                        }
                    }
                    else
                    {
                        foreach (var counter in reportStructure.Counters)
                        {
                            var cell = newRow.GetCell(counter.Cell.ColumnIndex) ?? newRow.CreateCell(counter.Cell.ColumnIndex);
                            SetCellValue(cell, string.Empty);
                        }
                    }

                    foreach (var column in reportStructure.ReportRow.Columns)
                    {
                        var cell = newRow.GetCell(column.Cell.ColumnIndex) ?? newRow.CreateCell(column.Cell.ColumnIndex);
                        if (column.Formula == null)
                        {
                            // Typed columns are written as a number or boolean only when the piece
                            // parses; otherwise the text goes through SetCellValue.
                            if (ColumnTypeMappings.ContainsKey(column.DataColumnName))
                            {
                                var type = ColumnTypeMappings[column.DataColumnName];
                                if (type == typeof(double) || type == typeof(int))
                                {
                                    cell.SetCellType(CellType.Numeric);
                                    var cellValue = dataMap.GetValue(i, column.Cell.ColumnIndex);
                                    double number;
                                    if (double.TryParse(cellValue, out number))
                                        cell.SetCellValue(number);
                                    else
                                        SetCellValue(cell, cellValue);
                                }

                                if (type == typeof(bool))
                                {
                                    cell.SetCellType(CellType.Boolean);
                                    var cellValue = dataMap.GetValue(i, column.Cell.ColumnIndex);
                                    bool boolean;
                                    if (bool.TryParse(cellValue, out boolean))
                                        cell.SetCellValue(boolean);
                                    else
                                        SetCellValue(cell, cellValue);
                                }
                            }
                            else
                                SetCellValue(cell, dataMap.GetValue(i, column.Cell.ColumnIndex));
                        }
                        else
                            cell.SetCellFormula(GetCurrentCellFormula(column.Formula, newRow, cell));
                    }
                }

                if (dataMap.RowsCount > 1)
                {
                    foreach (var column in reportStructure.ReportRow.Columns)
                    {
                        var colIndex = column.Cell.ColumnIndex;
                        var lastCellIndex = dataMap.GetLastNotEmptyCellRowIndex(colIndex);
                        // Example: a record fills rows 20–22 (newRowsStart 23, RowsCount 3) and
                        // the column's last non-empty piece is at sub-row 1. Then rowStart = 22 -
                        // 2 + 1 = 21, so rows 21–22 are merged. If the last piece is at sub-row 2,
                        // rowStart is 22 and no merge is added.
                        var rowStart = (newRowsStart - 1) - (dataMap.RowsCount - 1) + lastCellIndex;
                        if ((newRowsStart - 1) > rowStart)
                        {
                            var mergedRange = new CellRangeAddress(rowStart, (newRowsStart - 1), colIndex, colIndex);
                            sheet.AddMergedRegion(mergedRange);
                        }
                    }

                    foreach (var counter in reportStructure.Counters)
                    {
                        var colIndex = counter.Cell.ColumnIndex;
                        // Counter cells are merged across all sub-rows of the record, for example
                        // rows 20–22.
                        var rowStart = (newRowsStart - 1) - (dataMap.RowsCount - 1);
                        if ((newRowsStart - 1) > rowStart)
                        {
                            var mergedRange = new CellRangeAddress(rowStart, (newRowsStart - 1), colIndex, colIndex);
                            sheet.AddMergedRegion(mergedRange);
                        }
                    }
                }
            }

            foreach (var formula in reportStructure.Formulas)
            {
                // Report-level formulas are rewritten in place, shifted by however far their cell
                // has moved since the analysis, for example when rows were inserted above it.
                formula.Cell.SetCellFormula(GetCurrentCellFormula(formula));
            }

            // Group template rows are removed before the shift, so the shifted output does not
            // keep them.
            CleanReport(sheet, reportStructure);

            var realTemplateLastRowNum = reportStructure.MaxRow + 1;
            if (realTemplateLastRowNum <= sheet.LastRowNum)
            {
                // The generated block moves up by the height of the template block so that it
                // starts at MinRow. For template rows 5–7, rows from 8 on move up by 3 and begin
                // at row 5.
                sheet.ShiftRows(realTemplateLastRowNum, sheet.LastRowNum, -(realTemplateLastRowNum - reportStructure.MinRow));
            }
        }

        /// <summary>
        /// Функция, при помощи которой адаптируется значения формулы для текущей строки или ячейки.
        /// </summary>
        private string GetCurrentCellFormula(ReportFormula formula, IRow currentRow = null, ICell currentCell = null)
        {
            // Высчитывает строку для формулы к ячейке
            var dRow = (currentRow ?? formula.Row).RowNum - formula.InitialReportRow;
            // Высчитывает столбец для формулы к ячейке
            var dCol = (currentCell ?? formula.Cell).ColumnIndex - formula.InitialReportCell;

            var formulaText = formula.FormulaText;
            var sb = new StringBuilder();

            int prevStringEnd = 0;
            // The loop stops when fewer than two characters remain or no marker is left; any
            // remaining tail is appended afterwards.
            while (formulaText.Length - 1 > prevStringEnd)
            {
                int index = formulaText.IndexOf("FP:", prevStringEnd);
                
                if (index == -1)
                    break;

                // Text before the marker is copied unchanged; the "FP:" marker itself is dropped.
                sb.Append(formulaText.Substring(prevStringEnd, index - prevStringEnd));

                prevStringEnd = index + 3;
                var restString = formulaText.Substring(prevStringEnd);

                // The match takes one or two capital letters and optional digits. If a ':'
                // follows, the reference is copied unshifted, so in "FP:A1:B2" both A1 and ":B2"
                // stay as they are.
                var match = Regex.Match(restString, @"[A-Z]{1,2}\d*");
                var columnString = match.Value;

                if (restString.Length > columnString.Length && restString[columnString.Length] == ':')
                {
                    sb.Append(columnString);
                }
                else
                {
                    CellReference reference = new CellReference(columnString);
                    // Example: "SUM(FP:B5)" from template row index 4, generated at row index 10
                    // in the same column, gives dRow 6 and dCol 0. B5 (row index 4) becomes B11,
                    // giving "SUM(B11)", written without $ signs.
                    var newColumnString = new CellReference(reference.Row + dRow, reference.Col + dCol).FormatAsString();
                    sb.Append(newColumnString);
                }

                prevStringEnd += columnString.Length;
            }

            if (formulaText.Length > prevStringEnd)
                sb.Append(formulaText.Substring(prevStringEnd, (formulaText.Length - prevStringEnd)));

            return sb.ToString();
        }

        /// <summary>
        /// Обрабатывает параметры в шаблоне отчета.
        /// </summary>
        private void ProcessReportParameters(ReportStructure reportStructure)
        {
            // Every known "{Parameter:Name}" in a cell is replaced; unknown names stay in the
            // text.
            foreach (var parameterCell in reportStructure.ParameterCells)
            {
                var cell = parameterCell.Cell;
                var cellValue = cell.StringCellValue;
                foreach (var reportParameter in ReportParameters)
                {
                    cellValue = cellValue.Replace("{Parameter:" + reportParameter.Name + "}", reportParameter.Value);
                }
                SetCellValue(cell, cellValue);
            }

            // ToDictionary throws if two parameters share a name.
            var parametersByName = ReportParameters.ToDictionary(p => p.Name);
            foreach (var item in reportStructure.HeaderFooters)
            {
                // The greedy pattern keeps the text after the last "{Parameter:", and the final
                // character is then dropped. So "Page for {Parameter:Year}" yields "Year", and
                // only that one parameter in the part is replaced. A name not found among the
                // parameters throws KeyNotFoundException.
                var parameterName = Regex.Replace(item.Value, @"^.*\{Parameter\:", "");
                parameterName = parameterName.Remove(parameterName.Length - 1);
                item.Value = item.Value.Replace("{Parameter:" + parameterName + "}", parametersByName[parameterName].Value);
            }
        }

        /// <summary>
        /// Очищает шаблон от группирующих строк и ячеек в шаблоне (фактически только строк).
        /// </summary>
        private static void CleanReport(ISheet sheet, ReportStructure reportStructure)
        {
            if (reportStructure.Groups.Count > 0)
            {
                foreach (var group in reportStructure.Groups)
                {
                    // Each group's template row is removed together with the merged regions that
                    // start on that row.
                    sheet.RemoveRow(group.Row);

                    for (int i = 0; i < sheet.NumMergedRegions; i++)
                    {
                        CellRangeAddress region = sheet.GetMergedRegion(i);
                        if (region.FirstRow == group.Row.RowNum)
                            sheet.RemoveMergedRegion(i);
                    }
                }
            }
        }

        /// <summary>
        /// Установка значения в ячейку (с приведением к double по традиции).
        /// </summary>
        private static void SetCellValue(ICell cell, string value)
        {
            var tempValue = value;
            // "01.01.0001" is how DataMap formats DateTime.MinValue; these three values are
            // written as empty cells.
            if (value == "Пусто")
                tempValue = String.Empty;
            else if (value == "01.01.0001")
                tempValue = String.Empty;
            else if (value == "Нет примечаний")
                tempValue = String.Empty;

            // Carriage returns are removed, so only "\n" line breaks remain.
            if (tempValue != String.Empty)
                tempValue = tempValue.Replace("\r", "");

            // Ячейка имеет числовой формат
            double val;
            // A number is written only when the style's format index is 2 or 4 and the text parses
            // as a double; otherwise the text is stored as a string.
            if ((cell.CellStyle.DataFormat == 2 || cell.CellStyle.DataFormat == 4) && double.TryParse(tempValue, out val))
                cell.SetCellValue(val);
            else
                cell.SetCellValue(tempValue);
        }

        private static void SetCellValue(ICell cell, int value)
        {
            // The int is stored as a numeric cell value.
            cell.SetCellValue(value);
        }

        /// <summary>
        /// Клонирование строки, начало которой идет с текущей строки (сдвигает лежащие под ней строки при их наличии).
        /// </summary>
        private static IRow CloneRow(IWorkbook workbook, ISheet sheet, int currentRowNumber, IRow row, IDictionary<int, ICellStyle> colNumToCellStyleDict)
        {
            // Callers always pass a destination row below every template row, so the shift inside
            // CopyRow never moves the source row.
            CopyRow(workbook, sheet, row.RowNum, currentRowNumber, colNumToCellStyleDict);
            var newRow = sheet.GetRow(currentRowNumber);
            return newRow != null ? newRow : sheet.CreateRow(currentRowNumber);
        }

        /// <summary>
        /// Копирует строку вместе со всеми содержащимися в ней ячейками. Взято с http://poi.apache.org/spreadsheet/how-to.html#cell-styles
        /// </summary>
        /// <param name="workbook">Документ EXCEL</param>
        /// <param name="worksheet">Лист EXCEL</param>
        /// <param name="sourceRowNum">Индекс скопированной строки</param>
        /// <param name="destinationRowNum">Индекс новой строки</param>
        private static void CopyRow(IWorkbook workbook, ISheet worksheet, Int32 sourceRowNum, Int32 destinationRowNum, IDictionary<int, ICellStyle> colNumToCellStyleDict)
        {
            IRow newRow = worksheet.GetRow(destinationRowNum);
            IRow sourceRow = worksheet.GetRow(sourceRowNum);
            //Если строка новая и не существует, то ее нужно создать
            Boolean destinationRowExists = newRow != null;
            if (destinationRowExists)
            {
                // If the destination row already exists, for example a footer line below the
                // template, it and every row below move down one, so the copy is inserted rather
                // than overwritten.
                worksheet.ShiftRows(destinationRowNum, worksheet.LastRowNum, 1);
            }
            newRow = worksheet.CreateRow(destinationRowNum);
            //Выбирается первая ячейка строки и проверяется последняя, из-за того, что метод работает и с объединенными строками
            for (Int32 j = 0; j < (sourceRow.LastCellNum); j++)
            {
                //Выбирается отдельная ячейка
                NPOI.SS.UserModel.ICell sourceCell = sourceRow.GetCell(j);
                ICell cloneCell = null;
                //Если ячейка не существует, то ее необходимо создать
                cloneCell = newRow.CreateCell(j);
                if (sourceCell == null)
                {
                    cloneCell = null;
                    continue;
                }

                //Атрибуты ячейки задаются в зависимости от шаблонной ячейки
                cloneCell.CellStyle = sourceCell.CellStyle;
                if (cloneCell.CellComment != null)
                {
                    cloneCell.CellComment = sourceCell.CellComment;
                }
                if (sourceCell.Hyperlink != null)
                {
                    cloneCell.Hyperlink = sourceCell.Hyperlink;
                }
                cloneCell.SetCellType(sourceCell.CellType);
                //В зависимости от типа ячейки коппируются данные
                switch (sourceCell.CellType)
                {
                    case CellType.Unknown:
                        cloneCell.SetCellValue(sourceCell.StringCellValue);
                        break;
                    case CellType.Numeric:
                        cloneCell.SetCellValue(sourceCell.NumericCellValue);
                        break;
                    case CellType.String:
                        cloneCell.SetCellValue(sourceCell.RichStringCellValue);
                        break;
                    case CellType.Formula:
                        // Formula text is copied verbatim; only "FP:" markers are shifted, and
                        // that happens elsewhere.
                        cloneCell.CellFormula = sourceCell.CellFormula;
                        break;
                    case CellType.Blank:
                        cloneCell.SetCellValue(sourceCell.StringCellValue);
                        break;
                    case CellType.Boolean:
                        cloneCell.SetCellValue(sourceCell.BooleanCellValue);
                        break;
                    case CellType.Error:
                        cloneCell.SetCellErrorValue(sourceCell.ErrorCellValue);
                        break;
                }
            }
            //Объединенные ячейки клонируются и добавляются в новую строку
            for (Int32 i = 0; i < worksheet.NumMergedRegions; i++)
            {
                // Each merged region that starts on the source row is added again for the new row,
                // keeping the same columns.
                CellRangeAddress cellRangeAddress = worksheet.GetMergedRegion(i);
                //Проверка объедененной ячейки на объедененную ячейку шаблонной строки
                if (cellRangeAddress.FirstRow == sourceRow.RowNum)
                {
                    CellRangeAddress newCellRangeAddress = new CellRangeAddress(newRow.RowNum,
                                                                                (newRow.RowNum +
                                                                                (cellRangeAddress.FirstRow -
                                                                                 cellRangeAddress.LastRow)),
                                                                                cellRangeAddress.FirstColumn,
                                                                                cellRangeAddress.LastColumn);
                    worksheet.AddMergedRegion(newCellRangeAddress);
                }
            }
        }
    }
}
