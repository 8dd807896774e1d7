// The start: plays the engine's and the debug console's part. It starts the settings, runs the typed
// debug commands, one a line, and at the end of input quits as the engine does, which saves.
using System.Globalization;
using System.Reflection;
using Filament.Debugging;
using Robo;

namespace Example {
    static public class Program {
        static public void Main() {
            GameSettings.Initialize();
            String line;
            while ((line = Console.ReadLine()) != null)
                RunCommand(line);
            UnityEngine.Application.Quit();
        }

        /// <summary>
        /// Runs "name args": the [Command] method of that name (case aside), the arguments converted
        /// to its parameters' types, a missing optional one taking its default.
        /// </summary>
        static public void RunCommand(String line) {
            String[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            MethodInfo command = typeof(GameSettings).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => words[0].Equals(m.GetCustomAttribute<CommandAttribute>()?.name, StringComparison.OrdinalIgnoreCase));
            if (command == null) {
                Console.WriteLine("Unknown command: " + words[0]);
                return;
            }
            ParameterInfo[] parameters = command.GetParameters();
            Object[] arguments = new Object[parameters.Length];
            try {
                for (int i = 0; i < parameters.Length; i++) {
                    arguments[i] = i + 1 < words.Length ? Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture)
                        : parameters[i].HasDefaultValue ? parameters[i].DefaultValue
                        : throw new FormatException("missing " + parameters[i].Name);
                }
            } catch (Exception e) when (e is FormatException || e is OverflowException) {
                Console.WriteLine($"Bad argument for {command.GetCustomAttribute<CommandAttribute>().name}: {e.Message}");
                return;
            }
            command.Invoke(null, arguments);
        }
    }
}
