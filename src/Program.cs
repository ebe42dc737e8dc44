/*
 * Publishes one value to a Windows performance counter from the command line. Main ensures the
 * category exists, pausing only when it was just created. It then opens the counter writable and
 * resets it to zero. Last, it reads a counter name and a number from the arguments and adds the
 * number. PublishValues reads the static fields that CreateCounters fills, so CreateCounters must
 * run first.
 */
using System.Diagnostics;
using System;
using System.Threading;

namespace ZennoFen {
    class Program {
        const string counterCategory = "Evdetra.Soma";
        const string MathCadCall = "MathCadCalls";
        static PerformanceCounter current;
        static PerformanceCounter numMathCadCalls;

        static void Main(string[] args) {
            // SetupCategory returns true only when this run created the category.
            if (SetupCategory()) {
                Console.WriteLine("Criação da categoria 'Evdetra.Soma' requisitada.\nEsperando fim da criação");
                Thread.Sleep(5000); // NOTE: We have to wait for the category to complete its creation before creating the counters.
            }
            CreateCounters();
            PublishValues(args);
        }

        static bool SetupCategory() {
            // An existing category is reused as it stands and is never recreated.
            if (!PerformanceCounterCategory.Exists(counterCategory)) {
                CounterCreationDataCollection counterCreationDataCollection = new CounterCreationDataCollection();
                CounterCreationData numMathCadCall = new CounterCreationData();
                numMathCadCall.CounterType = PerformanceCounterType.NumberOfItems32;
                numMathCadCall.CounterName = MathCadCall;
                // Add the counter to the collection.
                counterCreationDataCollection.Add(numMathCadCall);
                // Create the category.
                Console.WriteLine("Criando categoria 'Evdetra.Soma'");
                // SingleInstance means the counter has no instance name, which is why it is opened
                // in CreateCounters without one.
                PerformanceCounterCategory.Create(counterCategory, "Medidores do SOMA da EVDETRA",
                    PerformanceCounterCategoryType.SingleInstance, counterCreationDataCollection);
                return true;
            } else {
                Console.WriteLine("Categoria 'Evdetra.Soma' já existe");
                return false;
            }
        }

        static void CreateCounters() {
            // Passing false as the read-only flag opens the counter for writing, which setting
            // RawValue and IncrementBy need.
            numMathCadCalls = new PerformanceCounter(counterCategory, MathCadCall, false);
            // The counter is cleared on every run, so after "MathCadCalls 7" it reads 7 unless
            // another process also writes to it.
            numMathCadCalls.RawValue = 0;
        }

        static void PublishValues(String[] args) {
            // With the wrong number of arguments nothing is published, but the counter was already
            // reset to zero.
            if (args.Length != 2) {
                Console.WriteLine("É preciso informar o contador e o valor");
            } else {
                // The == comparison is case-sensitive, so "mathcadcalls" is rejected.
                if (args[0] == MathCadCall) {
                    Console.WriteLine("Contador informado: 'MathCadCalls'");
                    current = numMathCadCalls;
                } else {
                    Console.WriteLine("Contador '" + args[0] + "' é inválido");
                    return;
                }
                // A non-numeric value throws FormatException. A negative value such as "-3" lowers
                // the counter by 3.
                long value = Convert.ToInt64(args[1],10);
                Console.WriteLine("Valor = " + value);
                current.IncrementBy(value);
            }
        }

        /// <summary>
        /// Prints every field of one counter snapshot, one per line.
        /// </summary>
        static void OutputSample(CounterSample s) {
            Console.WriteLine("\r\n+++++++++++");
            Console.WriteLine("Sample values - \r\n");
            Console.WriteLine("   BaseValue        = " + s.BaseValue);
            Console.WriteLine("   CounterFrequency = " + s.CounterFrequency);
            Console.WriteLine("   CounterTimeStamp = " + s.CounterTimeStamp);
            Console.WriteLine("   CounterType      = " + s.CounterType);
            Console.WriteLine("   RawValue         = " + s.RawValue);
            Console.WriteLine("   SystemFrequency  = " + s.SystemFrequency);
            Console.WriteLine("   TimeStamp        = " + s.TimeStamp);
            Console.WriteLine("   TimeStamp100nSec = " + s.TimeStamp100nSec);
            Console.WriteLine("++++++++++++++++++++++");
        }
    }
}
