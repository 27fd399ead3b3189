/*
 * Loads binding rows whose scheme id has no row in oik_doc_scheme, groups them by scheme, and
 * shows them as a master list of schemes with a details list of bindings. The query sorts by
 * tob_scheme, and PopulateItemsAsync relies on that order to start a new LostScheme each time the
 * id changes. The master and details controllers are built lazily on the first show. A change of
 * the master's current item redraws the details.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TallaNix.UI;
using TallaNix.UI.Aspects;
using Dapper;

namespace TallaNix.UI.Aspects.LostSchemes
{
  public class LostScheme
  {
    public int SchemeId { get; set; }
    public BindingList<SchemeBinding> Bindings { get; } = new BindingList<SchemeBinding>();
    public int BindingCount => Bindings.Count;
  }

  public class SchemeBinding
  {
    public int SchemeId { get; set; }
    public int TobType { get; set; }
    public int TobObject { get; set; }
    public int BindingType { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public int Tma { get; set; }
    public int TmaType { get; set; }
    public string TmaString { get; set; }
    public SchemeBinding(SchemeBindingDto dto)
    {
      Write(dto);
    }

    /// <summary>
    /// A null dto returns early and leaves every property as it was.
    /// </summary>
    public void Write(SchemeBindingDto dto)
    {
      if (dto == null)
        return;
      SchemeId = dto.tob_scheme;
      TobType = dto.tob_type;
      TobObject = dto.tob_object;
      BindingType = dto.binding_type;
      Name = dto.name;
      Value = dto.value;
      Tma = dto.tma;
      TmaType = dto.tma_type;
      // TmaString is cleared first, so a reused binding drops its old address when the type is
      // Unknown or TmAddr throws.
      TmaString = null;
      var tmType = (Iface.Oik.Tm.Interfaces.TmType)TmaType;
      if (tmType == Iface.Oik.Tm.Interfaces.TmType.Unknown)
        return;

      // Any exception from building the address is swallowed, leaving TmaString null.
      try
      {
        TmaString = new Iface.Oik.Tm.Interfaces.TmAddr(tmType, (uint)Tma).ToString();
      }
      catch { }
    }
  }

  /// <summary>
  /// Property names match the table's column names, so Dapper maps select * by name. id and the
  /// parent_ fields are not copied by SchemeBinding.Write.
  /// </summary>
  public class SchemeBindingDto
  {
    public System.Guid id { get; set; }
    public int tob_scheme { get; set; }
    public int tob_type { get; set; }
    public int tob_object { get; set; }
    public int binding_type { get; set; }
    public string name { get; set; }
    public string value { get; set; }
    public int tma { get; set; }
    public int tma_type { get; set; }
    public int parent_scheme { get; set; }
    public int parent_type { get; set; }
    public int parent_object { get; set; }
  }


  public class LostSchemesController : AspectControllerBase<LostSchemesAspect, View>, ILostSchemesController
  {

    public BindingList<LostScheme> Items { get; } = new BindingList<LostScheme>();
    public Master.Controller MasterController { get; private set; }
    public Details.Controller DetailsController { get; private set; }

    protected override Task OnInitializeAsync()
    {
      return Task.CompletedTask;
    }

    protected override async Task OnShowAsync(bool isFirst)
    {
      // Only the first show loads data and builds the layout; later shows keep the current Items.
      if (!isFirst)
        return;

      await PopulateItemsAsync();

      ApplyLayout();
    }

    public override async void ReloadData()
    {
      await PopulateItemsAsync();
      // The grids are joined again as on the first show: the refill raises no current change.
      MasterController?.WriteUi();
      DetailsController?.WriteUi();
    }

    protected override Task Activate()
    {
      return Task.CompletedTask;
    }

    protected override Task Deactivate(bool close)
    {
      return Task.CompletedTask;
    }

    private void ApplyLayout()
    {
      var masterController = EnsureMasterController();
      var masterView = masterController.View;
      var detailsController = EnsureDetailsController();
      var detailsView = detailsController.View;
      View.ShowViews(masterView, detailsView);
      masterController.WriteUi();
      detailsController.WriteUi();
    }

    private Master.Controller EnsureMasterController()
    {
      if (MasterController == null)
      {
        var controller = MasterController = new Master.Controller(this);
        controller.CreateView();
        controller.Initialize();
        // Only the master is subscribed; its handler redraws the details for the newly current
        // scheme.
        controller.CurrItemChanged += OnMasterItemChanged;
      }
      return MasterController;
    }

    private Details.Controller EnsureDetailsController()
    {
      if (DetailsController == null)
      {
        var controller = DetailsController = new Details.Controller(this);
        controller.CreateView();
        controller.Initialize();
      }
      return DetailsController;
    }


    private void OnMasterItemChanged(object sender, System.EventArgs e)
    {
      DetailsController?.WriteUi();
    }
    private async Task PopulateItemsAsync()
    {
      // ConfigureAwait(true) resumes on the captured context, so Items, which the views bind to,
      // is changed there. The inner awaits use false because they touch no UI.
      var bindings = (await ReadBindingsAsync().ConfigureAwait(true)).ToArray();
      // Items is cleared before the empty check, so an empty result also empties the list.
      Items.Clear();
      if (bindings.Length == 0)
        return;

      LostScheme scheme = null;
      foreach (var dto in bindings)
      {
        var binding = new SchemeBinding(dto);
        // Rows with tob_scheme 5, 5, 7 give two items: scheme 5 with two bindings and scheme 7
        // with one. The query's order keeps rows with the same id adjacent.
        if (scheme == null || scheme.SchemeId != binding.SchemeId)
        {
          scheme = new LostScheme { SchemeId = binding.SchemeId };
          Items.Add(scheme);
        }
        scheme.Bindings.Add(binding);
      }
    }

    private async Task<IEnumerable<SchemeBindingDto>> ReadBindingsAsync()
    {
      // The connection is disposed when the using block exits, after the awaited query returns.
      using (var connection = Infr.CreateOikSqlConnection())
      {
        await connection.OpenAsync().ConfigureAwait(false);
        return await connection.DbConnection.QueryAsync<SchemeBindingDto>(
          "select * FROM oik_sch_bindings t1 \r\n" +
          "          WHERE NOT exists(select * from oik_doc_scheme where scheme_id=t1.tob_scheme) \r\n" +
          "          ORDER BY tob_scheme,name,binding_type"
          ).ConfigureAwait(false);
      }
    }
  }
}
