// Stand-in for the Filament debug console: the attribute that declares a console command.
namespace Filament.Debugging {
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute {
        public readonly String name;
        public readonly String description;

        public CommandAttribute(String name, String description) {
            this.name = name;
            this.description = description;
        }
    }
}
