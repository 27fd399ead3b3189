/*
 * Lists six fixed sound slots in a read-only grid. Each slot is filled from oik_itembynumid rows
 * with content type 1, matched by id, or is a blank placeholder. The context menu plays a slot's
 * WAV bytes, saves them to a file, or loads a file into the slot. Loading writes the slot to the
 * database with an insert-or-update and then refreshes the row. Slot names are assigned in code,
 * not read from the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Npgsql;
using TallaNix.UI.Aspects;
using TallaNix.TmServices;
using Dapper;
using DevExpress.Utils.Menu;
using Iface.Oik.Utils;

namespace TallaNix.UI.Aspects1
{
  public class SoundsController : ControllerBase<SoundsAspect, SoundDto>
  {
    public SoundsController()
      : base()
    {
    }

    /// <summary>
    /// Hides the add and delete buttons and locks editing, because the rows are the fixed slots
    /// that ReadItemsAsync builds.
    /// </summary>
    protected override void BuildColumns()
    {
      View.addBarLargeButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      View.delCurBarLargeButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

      var gw = View.gridView1;

      gw.OptionsBehavior.ReadOnly = true;
      gw.OptionsBehavior.Editable = false;
      gw.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      gw.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      gw.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;

      gw.Columns.Clear();

      var gc1 = gw.Columns.AddVisible("Id");
      gc1.Name = "Id";
      gc1.Caption = "Id";
      gc1.Width = 40;
      gc1.MaxWidth = 60;
      gc1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

      var gc2 = gw.Columns.AddVisible("Name");
      gc2.Name = "Name";
      gc2.Caption = "Наименование";
      gc2.Width = 150;
      gc2.MaxWidth = 250;
      gc2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
    }

    protected override void GridView_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
    }

    protected override void GridView_ValidateRow(object sender, ValidateRowEventArgs e)
    {
    }

    protected override void GridView_InitNewRow(object sender, InitNewRowEventArgs e)
    {
    }

    /// <summary>
    /// After ConfigureAwait(false) the code may run off the UI context, so it only builds data.
    /// Slots come back in a set order: ids 1, 2, 10, 11, 12, 13. Rows with other ids are dropped,
    /// and a missing id gets a placeholder with a null Bin1. Example: if only ids 1 and 10 exist,
    /// slots 2, 11, 12 and 13 have no sound. txt1 goes to Txt1, while Name is set here.
    /// </summary>
    protected override async Task<IEnumerable<SoundDto>> ReadItemsAsync()
    {
      using (var connection = Infr.CreateOikSqlConnection())
      {
        await connection.OpenAsync().ConfigureAwait(false);

        var items = await connection.DbConnection.QueryAsync<SoundDto>(
@"select id, bin1, txt1 FROM oik_itembynumid WHERE contenttype=1 ORDER BY id").ConfigureAwait(false);

        var itemsArr = items.ToArray();

        var list = new List<SoundDto>();

        // 1 - sys.nfc_no_connection - 0 - no connection
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 1) ?? new SoundDto() { Id = 1 }).With(dto => dto.Name = "No connection"));

        //  2 - sys.nfc_bell(1) - the bell(3 x bell + pause)
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 2) ?? new SoundDto() { Id = 2 }).With(dto => dto.Name = "Bell"));

        //  10 - sys.nfc_event(0) - event 0(2 x bell + pause)
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 10) ?? new SoundDto() { Id = 10 }).With(dto => dto.Name = "Event 0"));

        //  11 - sys.nfc_event(1) - event 1(3 x bell + pause)
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 11) ?? new SoundDto() { Id = 11 }).With(dto => dto.Name = "Event 1"));

        //  12 - sys.nfc_event(2) - event 2(5 x bell + pause)
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 12) ?? new SoundDto() { Id = 12 }).With(dto => dto.Name = "Event 2"));

        //  13 - sys.nfc_event(3) - event 3(8 x bell + pause)
        list.Add((itemsArr.FirstOrDefault(it => it.Id == 13) ?? new SoundDto() { Id = 13 }).With(dto => dto.Name = "Event 3"));

        return list;
      }
    }

    /// <summary>
    /// Opens a new connection for each save.
    /// </summary>
    protected override void DbInsertOrUpdate(SoundDto dto)
    {
      using (var connection = Infr.CreateOikSqlConnection())
      {
        connection.Open();
        DbInsertOrUpdate(connection.DbConnection, dto);
      }
    }

    private void DbInsertOrUpdate(NpgsqlConnection connection, SoundDto dto)
    {
      if (dto == null)
        return;
      var cmdText = @"SELECT exists(select 1 FROM oik_itembynumid WHERE id=@id)";

      var isExisting = connection.QueryFirstOrDefault<bool>(cmdText, dto);

      if (!isExisting)
      {
        cmdText = @"INSERT INTO oik_itembynumid
            (id, bin1, txt1, contenttype)
            VALUES(@id, @bin1, @name, @contenttype)";
      }
      else
      {
        cmdText =
@"UPDATE oik_itembynumid
            SET bin1=@bin1
            WHERE id=@id";       
      }

      connection.Execute(cmdText, dto);
    }

    protected override void DbDelete(SoundDto dto)
    {
    }

    /// <summary>
    /// Each action works on the right-clicked row that the lambdas capture; play and save do
    /// nothing for an empty slot.
    /// </summary>
    protected override void PopulateMenu(GridViewMenu menu, SoundDto item)
    {
      var dxItem = new DXMenuItem() { Caption = "Проиграть" };
      dxItem.Click += (s, ea) =>
      {
        if (item.Bin1 == null || item.Bin1.Length == 0)
          return;
        var stream = new MemoryStream(item.Bin1);
        // Play returns at once and plays the sound on its own thread.
        var player = new SoundPlayer(stream);
        player.Play();
      };
      menu.Items.Add(dxItem);

      dxItem = new DXMenuItem() { Caption = "Скачать в WAV-файл" };
      dxItem.Click += (s, ea) =>
      {
        var bin = item.Bin1;
        if (bin == null || bin.Length == 0)
          return;
        string fileName;
        if (!Infr.TryGetSaveFileName("wav", "Wav-files (*.wav)|*.wav", out fileName))
          return;
        IoUtils.WriteFile(fileName, bin);
      };
      menu.Items.Add(dxItem);

      dxItem = new DXMenuItem() { Caption = "Загрузить из WAV-файла" };
      dxItem.Click += (s, ea) =>
      {
        string fileName;
        if (!Infr.TryGetOpenFileName("wav", "Wav-files (*.wav)|*.wav", out fileName))
          return;
        var bin = IoUtils.ReadFile(fileName);
        if (bin == null || bin.Length == 0)
          return;
        // An empty or unread file changes nothing; otherwise the bytes are stored, written to the
        // database, and the row redrawn.
        item.Bin1 = bin;
        DbInsertOrUpdate(item);
        ResetItem(item);
      };
      menu.Items.Add(dxItem);
    }
  }

  public class SoundDto : Dto
  {
    public int Id { get; set; }

    public byte[] Bin1 { get; set; }

    public string Txt1 { get; set; }

    public string Name { get; set; }
    /// <summary>
    /// Fixed at 1, the content type that ReadItemsAsync filters on, so inserted sounds are read
    /// back.
    /// </summary>
    public int Contenttype { get { return 1; } }

    public override string ToString()
    {
      return string.Format("ID={0} {1}", Id, Name);
    }
  }
}
