// The start: builds World1 and steps it between the commands read from standard input.
Level.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "q") break;
    if (line.Trim().Length > 0) Console.WriteLine(Level.Command(line));
}
