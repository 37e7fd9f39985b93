using System.Collections.Generic;
using System.Linq;
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class TeamView : ContentView
    {
        public TeamView()
        {
            InitializeComponent();
            BindingContext = new TeamViewModel();
        }

        public TeamView(List<ZaltaTo.Captin.Models.Agency.Agent> agents)
        {
            InitializeComponent();
            var vm = new TeamViewModel();
            BindingContext = vm;
            vm.EmptyMessage = "No person found";
            foreach (var agent in agents)
            {
                if (agent.Id != ZaltaTo.TORRERIO.App.AgentId && !vm.TeamPersons.Any(s => s.Id == agent.Id))
                {
                    vm.TeamPersons.Add(agent);
                }
            }
            vm.IsEmptyMessageVisible = !vm.TeamPersons.Any();
        }
    }
}
