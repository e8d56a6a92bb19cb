/*
 * Shows an event's details by copying values from an EventDetailsViewModel into page properties
 * that the XAML can bind to. The constructor first sets item templates for six repeating layouts.
 * It then calls Bind once per page property. Each Bind call listens for BindingContextChanged and
 * for the view model's PropertyChanged, and uses reflection on the main thread to copy its
 * getter's result into the page property. Page properties keep their values in a dictionary keyed
 * by name through Get and Set. Set also pushes a changed value back to the view model through the
 * write-back that Bind registered, if there is one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailsPage : ContentPage
    {
        public EventDetailsPage()
        {
            // InitializeComponent has to run first, because it creates the named layouts and
            // templates that the calls below use.
            InitializeComponent();
            // Each repeating layout gets its template before any items arrive, so every item is
            // built with the right view.
            BindableLayout.SetItemTemplate(ArtistsLayout, ArtistItemTemplate);
            BindableLayout.SetItemTemplate(ComposersLayout, ComposerItemTemplate);
            BindableLayout.SetItemTemplate(PlanLayout, WorkItemTemplate);
            BindableLayout.SetItemTemplate(NotesLayout, CreateNoteTemplate());
            BindableLayout.SetItemTemplate(SponsorsLayout, CreateSponsorTemplate());
            BindableLayout.SetItemTemplate(OrganizersLayout, CreateOrganizerTemplate());

            // Bind only subscribes to BindingContextChanged and does not read the current context.
            // These calls therefore have to run before a binding context is assigned, or the page
            // will not fill in until the context changes again.
            this.Bind<EventDetailsViewModel>(nameof(Image),
                x => x.Image,
                (x, img) => x.Image = img);

            this.Bind<EventDetailsViewModel>(nameof(EventDate),
                x => x.EventDate,
                (x, d) => x.EventDate = d);

            // This and the next binding read the same EventDate as the one above, so EventDate,
            // EventDateDayOfWeek and EventDateTime always hold the same DateTime.
            this.Bind<EventDetailsViewModel>(nameof(EventDateDayOfWeek),
                x => x.EventDate,
                (x, d) => x.EventDate = d);
            this.Bind<EventDetailsViewModel>(nameof(EventDateTime),
                x => x.EventDate,
                (x, d) =>x. EventDate = d);

            this.Bind<EventDetailsViewModel>(nameof(IsPremium),
                x => x.IsPremium,
                (x, val) => x.IsPremium = val);

            this.Bind<EventDetailsViewModel>(nameof(Place),
                x => x.Place,
                (x, val) => x.Place = val);

            // A null setter registers no write-back, so assigning this page property never changes
            // the view model's command.
            this.Bind<EventDetailsViewModel>(nameof(ShowPlaceEventsCommand),  
               x=> x.ShowPlaceEventsCommand,
                null);

            this.Bind<EventDetailsViewModel>(nameof(Location),
                x => x.Location,
                (x, val) => x.Location = val);

            this.Bind<EventDetailsViewModel>(nameof(OpenInNavigationCommand),
                x=> x.OpenInNavigationCommand,
                null);


            // The name is a string and must match a public property of the page, because Bind
            // looks it up by reflection. The getter returns the view model itself, so
            // EventPageViewModel follows the binding context.
            this.Bind<EventDetailsViewModel>("EventPageViewModel",
                x=> x,
                null);

            this.Bind<EventDetailsViewModel>(nameof(Title),
                x => x.Title,
                (x, val) => x.Title = val);

            this.Bind<EventDetailsViewModel>(nameof(HtmlContent),
                x => x.HtmlContent,
                (x, val) => x.HtmlContent = val);

            this.Bind<EventDetailsViewModel>(nameof(IsArtistSectionVisible),
               x => x.IsArtistSectionVisible,
                (x, val) => x.IsArtistSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(Artists),
               x => x.Artists,
                (x, val) => x.Artists = val);


            this.Bind<EventDetailsViewModel>(nameof(IsComposersSectionVisible),
               x => x.IsComposersSectionVisible,
                (x, val) => x.IsComposersSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(Composers),
               x => x.Composers,
                (x, val) => x.Composers = val);


            this.Bind<EventDetailsViewModel>(nameof(IsPlanSectionVisible),
               x => x.IsPlanSectionVisible,
                (x, val) => x.IsPlanSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(EventPlan),
               x => x.EventPlan,
                (x, val) => x.EventPlan = val);

            this.Bind<EventDetailsViewModel>(nameof(IsNotesSectionVisible),
               x => x.IsNotesSectionVisible,
                (x, val) => x.IsNotesSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(Notes),
               x => x.Notes,
                (x, val) => x.Notes = val);

            this.Bind<EventDetailsViewModel>(nameof(IsOrganizersSectionVisible),
              x => x.IsOrganizersSectionVisible,
               (x, val) => x.IsOrganizersSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(Organizers),
              x => x.Organizers,
               (x, val) => x.Organizers = val);

            this.Bind<EventDetailsViewModel>(nameof(IsSponsorsSectionVisible),
              x => x.IsSponsorsSectionVisible,
               (x, val) => x.IsSponsorsSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(Sponsors),
              x => x.Sponsors,
               (x, val) => x.Sponsors = val);

            this.Bind<EventDetailsViewModel>(nameof(IsQuestionnaireSectionVisible),
              x => x.IsQuestionnaireSectionVisible,
               (x, val) => x.IsQuestionnaireSectionVisible = val);

            this.Bind<EventDetailsViewModel>(nameof(IsQuestionnaireSectionVisible),
              x => x.IsQuestionnaireSectionVisible,
               (x, val) => x.IsQuestionnaireSectionVisible = val);
        }

        /// <summary>
        /// The static constructor runs once before the type is first used, so every page shares
        /// these two colors.
        /// </summary>
        static EventDetailsPage()
        {
            LightBarBackgroundColor = Color.FromHex("26FFFFFF");
            DarkBarBackgroundColor = Color.FromHex("CC091921");
        }

        static Color LightBarBackgroundColor { get; }
        static Color DarkBarBackgroundColor { get; }

        /// <summary>
        /// Evaluates to null whenever the binding context is missing or is not an
        /// EventDetailsViewModel.
        /// </summary>
        EventDetailsViewModel vm => BindingContext as EventDetailsViewModel;

        // Page members the view shows; each follows the view model member bound to it above.
        public string Image { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Each property stores its value under its own name in _boundValues, because
        /// CallerMemberName passes that name to Get and Set.
        /// </summary>
        public DateTime EventDate { get => Get<DateTime>(); set => Set(value); }
        public DateTime EventDateDayOfWeek { get => Get<DateTime>(); set => Set(value); }
        public DateTime EventDateTime { get => Get<DateTime>(); set => Set(value); }
        public bool IsPremium { get => Get<bool>(); set => Set(value); }
        public string Place { get => Get<string>(); set => Set(value); }
        public string Location { get => Get<string>(); set => Set(value); }
        public ICommand ShowPlaceEventsCommand { get => Get<ICommand>(); set => Set(value); }
        public ICommand OpenInNavigationCommand { get => Get<ICommand>(); set => Set(value); }
        public EventDetailsViewModel EventPageViewModel { get => Get<EventDetailsViewModel>(); set => Set(value); }
        public HtmlWebViewSource HtmlContent { get => Get<HtmlWebViewSource>(); set => Set(value); }
        public bool IsArtistSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<ArtistDetailViewModel> Artists { get => Get<IEnumerable<ArtistDetailViewModel>>(); set => Set(value); }
        public bool IsComposersSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<ComposerDetailViewModel> Composers { get => Get<IEnumerable<ComposerDetailViewModel>>(); set => Set(value); }
        public bool IsPlanSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<WorkDetailViewModel> EventPlan { get => Get<IEnumerable<WorkDetailViewModel>>(); set => Set(value); }
        public bool IsNotesSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<NoteViewModel> Notes { get => Get<IEnumerable<NoteViewModel>>(); set => Set(value); }
        public bool IsOrganizersSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<OrganizerViewModel> Organizers { get => Get<IEnumerable<OrganizerViewModel>>(); set => Set(value); }
        public bool IsSponsorsSectionVisible { get => Get<bool>(); set => Set(value); }
        public IEnumerable<SponsorViewModel> Sponsors { get => Get<IEnumerable<SponsorViewModel>>(); set => Set(value); }
        public bool IsQuestionnaireSectionVisible { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Holds the current value of each page property by name. A name appears only after its
        /// first Set.
        /// </summary>
        readonly Dictionary<string, object> _boundValues = new Dictionary<string, object>();
        /// <summary>
        /// Maps a property name to the action that writes its value back to the view model. Only
        /// bindings with a non-null setter have an entry.
        /// </summary>
        readonly Dictionary<string, Action<object>> _writeBacks = new Dictionary<string, Action<object>>();

        /// <summary>
        /// Returns default if the name was never set or if the stored value is not a T. For
        /// example, an unset bool reads false and an unset string reads null.
        /// </summary>
        T Get<T>([CallerMemberName] string name = null) => _boundValues.TryGetValue(name, out var value) && value is T typed ? typed : default;

        void Set(object value, [CallerMemberName] string name = null)
        {
            // Stops when the new value equals the stored one. This avoids a redundant change
            // notification and a write-back, and ends the cycle when a written-back value returns
            // unchanged through Refresh.
            if (_boundValues.TryGetValue(name, out var old) && Equals(old, value)) return;
            _boundValues[name] = value;
            OnPropertyChanged(name);
            // The write-back runs after the page has been notified. If the view model raises
            // PropertyChanged for this change, every bound member queues a refresh, and the
            // equality check above stops them from setting the same value again.
            if (_writeBacks.TryGetValue(name, out var writeBack)) writeBack(value);
        }

        /// <summary>
        /// Binds the page member called name to the view model the page shows: the member takes the
        /// getter's value when the binding context is set and whenever the view model changes, on
        /// the main thread; a setter carries the member's own changes back to the view model.
        /// </summary>
        void Bind<T>(string name, Func<T, object> getter, Action<T, dynamic> setter) where T : class, INotifyPropertyChanged
        {
            // Looks up a public instance property of the page's runtime type with this exact name.
            var member = GetType().GetProperty(name);
            // Each Bind call captures its own source, so every bound member tracks the current
            // view model separately.
            T source = null;
            // Refresh ignores sender and the event arguments. Any property change on the view
            // model therefore re-reads this member's getter, not only the matching property. The
            // null check runs inside the posted action because the context may change before the
            // action runs.
            void Refresh(object sender, PropertyChangedEventArgs e) => Device.BeginInvokeOnMainThread(() =>
            {
                if (source != null) member.SetValue(this, getter(source));
            });
            BindingContextChanged += (sender, e) =>
            {
                // Unhooks the previous view model so its later changes stop updating this page.
                if (source != null) source.PropertyChanged -= Refresh;
                // If the new context is not a T, source becomes null. Refresh then does nothing,
                // and the page property keeps its last value.
                source = BindingContext as T;
                if (source != null) source.PropertyChanged += Refresh;
                // Pulls the initial value right away instead of waiting for the first
                // PropertyChanged.
                Refresh(null, null);
            };
            // The write-back is ignored while there is no source, so page changes made before a
            // view model is attached are not forwarded.
            if (setter != null) _writeBacks[name] = value => { if (source != null) setter(source, value); };
        }
    }
}
